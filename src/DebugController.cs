/*
 * Debug helpers: inspector buttons that log a Facebook player's info, one object's state, or one
 * level-table cell, plus a start-up switch for logging and the reporter object.
 */
using Archon.SwissArmyLib.Utils;
using EasyButtons;
using Facebook.Unity;
using UnityEngine;


namespace DORLAVIA
{
    public class DebugController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField] private DebugConfig m_DebugConfig;
        [SerializeField] private GameObject m_Reporter;
        public int DebugObjID;
        public Vector2Int DebugRowCol;

        public string fbID;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
        }

        [EasyButtons.Button]
        public void LogFacebookInfo()
        {
            FBGraph.GetPlayerInfo(fbID, result =>
            {
                Debug.Log(result.RawResult);
            });
        }

        [EasyButtons.Button]
        public void LogObj()
        {
            var isDisable  = Components.MapIsDisable.Get(DebugObjID);
            var myTransform = Components.MapTransform.Get(DebugObjID);

            // Passing the object as log context lets the Unity console highlight it when the entry
            // is selected.
            Debug.Log("isDisable: " + isDisable.Value, myTransform.Value.gameObject);
        }

        [EasyButtons.Button]
        public void LogRowCol()
        {
            var table = Components.LevelTable;

            int row    = DebugRowCol.x;
            // The column is converted before lookup, so DebugRowCol.y is not used directly as the
            // table column.
            int column = table.ConvertTrueColumn(DebugRowCol.y);

            var isHasObj = table.IsHasObj(row, column);

            Debug.Log("isHasObj: " + isHasObj);

            if (isHasObj)
            {
                Debug.Log("objID: " + table.GetObjID(row, column));
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            // On mobile, log output and the reporter both follow isMobileLog; elsewhere logging is
            // always on and the reporter hidden.
            if (Application.isMobilePlatform)
            {
                Debug.unityLogger.logEnabled = m_DebugConfig.isMobileLog;
                
                m_Reporter.SetActive(m_DebugConfig.isMobileLog);
            }
            else
            {
                m_Reporter.SetActive(false);
                Debug.unityLogger.logEnabled = true;
            }
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }
    }
}
