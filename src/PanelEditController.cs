/*
 * Shows or hides an editing panel for ball settings and keeps the ball count and speed in
 * PlayerPrefs. Each toggle saves the current values. Outside the editor, start-up loads them back,
 * using the asset's own values as defaults when no saved value exists.
 */
using ArchonFramework;
using UnityEngine;

namespace DORLAVIA
{
    public class PanelEditController : MonoBehaviour, IEventListener,IEventBehaviour
    {
        [SerializeField]
        private GameObject m_PanelEdit;
        [SerializeField]
        private BallData m_BallData;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TOGGLE_PANEL_EDIT:
                    // Saves on both opening and closing, so any change made while the panel was
                    // open is kept.
                    m_PanelEdit.SetActive(!m_PanelEdit.activeSelf);
                    SaveDataEdit();
                    break;

            }
        }

        public void BehaviourStart(EventController eventController)
        {
            // In the editor the saved values are not loaded, so the asset's values are used.
            if (!Application.isEditor)
            {
                LoadDataEdit();
            }
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        public void BehaviourUpdate()
        {
        }

        void LoadDataEdit()
        {
            m_BallData.NumberBalls = PlayerPrefs.GetInt("Edit_NumberBalls", m_BallData.NumberBalls);
            m_BallData.Speed = PlayerPrefs.GetFloat("Edit_Speed", m_BallData.Speed);
        }

        void SaveDataEdit()
        {
            PlayerPrefs.SetInt("Edit_NumberBalls",m_BallData.NumberBalls);
            PlayerPrefs.SetFloat("Edit_Speed",m_BallData.Speed);
        }
    }
}
