using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DORLAVIA;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test runs the game through the host's scene, with its saved data in a folder of its own.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Log = new List<string>();

        /// <summary>
        /// The game keeps its entities (bricks, balls, aim dots), its mode and its systems' state in statics, which a new
        /// process would start fresh; a scene from an earlier test must not lend them.
        /// </summary>
        protected GameTest()
        {
            Debug.Output = Log.Add;
            foreach (FieldInfo map in typeof(Components).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.GetValue(null) is IComponentMap))
            {
                Renew(map.GetValue(null));
            }
            Components.LevelTable = null;
            Components.GameMode = Mode.Level;
            foreach (FieldInfo system in typeof(Systems).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                Renew(system.GetValue(null));
            }
        }

        /// <summary>Gives a shared object the state of a newly made one.</summary>
        private static void Renew(object target)
        {
            object fresh = Activator.CreateInstance(target.GetType());
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                field.SetValue(target, field.GetValue(fresh));
            }
        }

        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The shown text of the active object of that name; null when none is shown.</summary>
        protected static string TextOf(string name) => GameHost.Find(name)?.GetComponent<UnityEngine.UI.Text>().text;

        protected static bool Shown(string name) => GameHost.Find(name) != null;

        /// <summary>A private field of a script.</summary>
        protected static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, Private).GetValue(target);

        /// <summary>A private field of the script that has it on the active object of that name.</summary>
        protected static T Field<T>(string objectName, string name) =>
            Field<T>(GameHost.Find(objectName).GetComponents<MonoBehaviour>().First(s => s.GetType().GetField(name, Private) != null), name);

        protected static ObstacleData O(int type, int row, int col, int hitPoint = 0) => new ObstacleData { TypeID = type, Row = row, Col = col, HitPoint = hitPoint };

        /// <summary>
        /// A level design's own obstacle type beside the host's, for the mode controller that spawns it: a brick type
        /// of that height, or a static obstacle without hit points that the obstacles above go through.
        /// </summary>
        protected static void AddType(object controller, string name, int id, int height, bool isGoThroughStatic = false)
        {
            var types = Field<Dictionary<int, ObstacleTypeData>>(controller, "m_ObstacleTypes");
            if (types.Count == 0)
            {
                controller.GetType().GetMethod("ReloadData", Private).Invoke(controller, null);
            }
            ObstacleTypeData type = UnityEngine.Object.Instantiate(types[0]);
            type.name = name;
            type.Id = id;
            type.Height = height;
            if (isGoThroughStatic)
            {
                type.HitPoint = new HitPointData();
                type.StaticObstacle = new StaticObstacleData { IsContain = true, IsGoThrough = true };
            }
            types[id] = type;
        }

        /// <summary>A touch on that screen point and its release: the shot goes from the start ball toward it.</summary>
        protected static void ShootAt(GameHost host, Vector3 screen)
        {
            host.Touch(screen.x, screen.y, true);
            host.Touch(screen.x, screen.y, false);
        }

        /// <summary>A shot toward that world point.</summary>
        protected static void AimAt(GameHost host, Vector3 world) => ShootAt(host, Camera.main.WorldToScreenPoint(world));

        /// <summary>Sets a PlayerPrefs value in this test's data, before the game starts.</summary>
        protected void Pref(string key, string value)
        {
            Application.persistentDataPath = DataPath;
            GameHost.Pref(key, value);
        }

        protected GameHost StartHost(int frames = 1)
        {
            GameHost host = GameHost.Create(DataPath);
            host.Frames(frames);
            return host;
        }

        public void Dispose()
        {
            Debug.Output = Console.WriteLine;
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
