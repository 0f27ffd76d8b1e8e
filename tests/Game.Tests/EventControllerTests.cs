/*
 * Checks that a raised game event reaches the active listener children of the host root in sibling
 * order, skipping an inactive one, and that fixed steps run 60 times a second. A probe component
 * records each event into a shared static list and counts its own fixed steps.
 */
using System.Collections.Generic;
using DORLAVIA;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EventControllerTests : GameTest
    {
        /// <summary>
        /// Static, so every probe instance writes to one list; the test clears it before each phase
        /// because it outlives a single run.
        /// </summary>
        private static readonly List<string> s_Calls = new List<string>();

        private class Probe : MonoBehaviour, IEventListener, IEventBehaviour
        {
            /// <summary>
            /// Counts BehaviourFixedUpdate calls, so elapsed fixed steps can be read as a
            /// difference from a baseline.
            /// </summary>
            public int FixedSteps;

            public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param) => s_Calls.Add(name + ":" + gameEvent);

            public void BehaviourStart(EventController eventController)
            {
            }

            public void BehaviourUpdate()
            {
            }

            public void BehaviourFixedUpdate(float deltaTime) => FixedSteps++;
        }

        /// <summary>A listener child placed before the game's own controllers, at the given index.</summary>
        private static Probe AddProbe(GameHost host, string name, int index)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(host.Root.transform);
            // Set after SetParent because the index counts among the new parent's children;
            // indices 0, 1 and 2 put First, Hidden and Last ahead of the game's own children.
            child.transform.SetSiblingIndex(index);
            return child.AddComponent<Probe>();
        }

        [Fact]
        public void Events_reach_active_listener_children_in_order_and_fixed_steps_run_at_60_per_second()
        {
            s_Calls.Clear();
            GameHost host = GameHost.Create(DataPath);
            Probe first = AddProbe(host, "First", 0);
            Probe hidden = AddProbe(host, "Hidden", 1);
            AddProbe(host, "Last", 2);
            host.Frames(1);
            // Baseline taken after the first frame, since start-up may already have run fixed
            // steps.
            int stepsAfterStart = first.FixedSteps;

            // Disabled only after start, so the check is that inactive children are skipped when
            // the event is raised.
            hidden.gameObject.SetActive(false);
            s_Calls.Clear();
            host.Events.RaiseEvent(GameEvent.TEST_START_NEW, null);
            // Only the first two entries are compared in order; the next assertion looks for the
            // hidden probe anywhere in the list.
            Assert.Equal(new[] { "First:TEST_START_NEW", "Last:TEST_START_NEW" }, s_Calls.GetRange(0, 2).ToArray());
            Assert.DoesNotContain("Hidden:TEST_START_NEW", s_Calls);

            host.Wait(1f);
            // One second of host time should give 60 fixed steps.
            Assert.Equal(60, first.FixedSteps - stepsAfterStart);
            // The hidden probe is measured against the first probe's baseline, so both must have
            // taken the same number of steps during start.
            Assert.Equal(0, hidden.FixedSteps - stepsAfterStart);
        }
    }
}
