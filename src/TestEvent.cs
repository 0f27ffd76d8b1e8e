/*
 * Logs selected events to the Unity console for debugging, with each event type expecting a
 * different parameter shape.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    public class TestEvent : MonoBehaviour, IEventListener
    {
        private void Start()
        {
        }

        /// <summary>
        /// PLAY logs only the event, LEADER_BOARD logs the first parameter, and SHOP treats the
        /// first parameter as a list and logs each item.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.PLAY:
                    {
                        this.LogNoParam(gameEvent, sender, param);
                    }
                    break;
                case GameEvent.LEADER_BOARD:
                    {
                        this.LogSimpleParam(gameEvent, sender, param[0]);
                    }
                    break;
                case GameEvent.SHOP:
                    {
                        this.LogMultiParam(gameEvent, sender, param[0]);
                    }
                    break;
                default:
                    break;
            }
        }

        #region Private methods

        /// <summary>
        /// The sender is cast to GameObject so that the log entry links to it as context.
        /// </summary>
        private void LogNoParam(GameEvent gameEvent, object sender, object param)
        {
            Debug.Log("Event: " + gameEvent, (GameObject)sender);
        }

        private void LogSimpleParam(GameEvent gameEvent, object sender, object param)
        {
            Debug.Log("Event: " + gameEvent, (GameObject)sender);
            Debug.Log("Param: " + param);
        }

        private void LogMultiParam(GameEvent gameEvent, object sender, object param)
        {
            Debug.Log("Event: " + gameEvent, (GameObject)sender);
            Debug.Log("Params: ");

            // The parameter must be a List<object>, since the cast fails on any other type.
            List<object> listParam = (List<object>)param;

            for (int i = 0; i < listParam.Count; i++)
            {
                Debug.Log(listParam[i]);
            }
        }

        #endregion Private methods
    }
}
