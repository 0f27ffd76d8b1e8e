/*
 * Runs a hidden cheat panel from game events. Each sound click adds to a counter. Closing settings
 * opens the panel only if the counter is exactly eight, and it always resets the counter. Closing
 * the panel unlocks all levels when the typed text matches a fixed string. The clicks must
 * therefore happen between two settings closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class CheatCodeController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private GameObject m_PanelCheatCode;
        [SerializeField]
        private InputField m_InputField;
        [SerializeField]
        private ListLevelsData m_ListLevelData;

        int m_CountClick = 0;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_SOUND:
                    m_CountClick += 1;
                    break;

                case GameEvent.CLICK_CLOSE_SETTING:
                    // Exactly eight is required, so nine or more clicks open nothing and still
                    // reset the count.
                    if (m_CountClick == 8)
                    {
                        m_PanelCheatCode.SetActive(true);
                        m_InputField.text = string.Empty;

                    }

                    m_CountClick = 0;

                    break;

                case GameEvent.CLOSE_CHEAT_CODE:
                    m_PanelCheatCode.SetActive(false);

                    // The panel is hidden before the check, so a wrong entry simply closes it with
                    // no effect.
                    if (m_InputField.text == "cocacola")
                    {
                        SetActiveCheat();
                    }

                    break;

                default:
                    break;
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            m_CountClick = 0;
            m_PanelCheatCode.SetActive(false);
        }

        private void SetActiveCheat()
        {
            // The unlock flag is set before CheckUnlockAll runs.
            m_ListLevelData.isUnlockAll = true;
            m_ListLevelData.CheckUnlockAll();
            Singleton<ServicesManager>.Instance.SetActiveCheat();
        }
        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }
    }
}
