/*
 * Lays out the tab bar and moves a double-width highlight tab onto the selected tab when a tab
 * event arrives. BehaviourStart measures the bar, counts the small tab buttons, works out the
 * highlight positions in advance and then selects the tab at index 2. Tab events map to indices 0
 * to 4, which index the position and name arrays alike.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class TabController : MonoBehaviour, IEventBehaviour, IEventListener
    {
        [SerializeField] private GameObject m_Tab;
        [SerializeField] private GameObject m_SpaceTab;

        private GameObject m_SmallTabParent;
        private GameObject m_BigTab;

        private RectTransform m_BigTabRect;
        private GameObject[] m_SmallTabs;

        private Vector2[] m_BigTabPos;
        private Text m_BigTabTxt;

        /// <summary>
        /// Labels by tab index, in the same order as the event mapping in OnEventRaise.
        /// </summary>
        private string[] m_BigTabNames = new string[]
        {
            "Shop", "100", "Level", "Classic", "Ball"
        };
        private int m_TabNum;

        private EventController m_EventController;

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            var tabRect = m_Tab.GetComponent<RectTransform>();
            var width = tabRect.rect.width;
            var height = tabRect.rect.height;

            m_SmallTabParent = m_Tab.transform.GetChild(0).gameObject;
            m_BigTab = m_Tab.transform.GetChild(1).gameObject;

            var sTabs = m_SmallTabParent.transform.GetComponentsInChildren<EventButton>();
            m_TabNum = sTabs.Length;
            m_SmallTabs = new GameObject[m_TabNum];

            for (int i = 0; i < m_TabNum; i++)
            {
                m_SmallTabs[i] = sTabs[i].gameObject;
            }

            m_BigTabRect = m_BigTab.GetComponent<RectTransform>();
            // The highlight spans two tab slots: for a bar 1000 wide with 5 tabs, each slot is 200
            // wide and the highlight is 400.
            m_BigTabRect.sizeDelta = new Vector2(2 * width / m_TabNum, height);

            m_BigTabPos = new Vector2[m_TabNum - 1];
            var yAxis = m_BigTabRect.anchoredPosition.y;
            // Position i centres the highlight on the boundary between slots i and i+1, shifted by
            // half the bar width so x is measured from the bar's centre. With width 1000 and 5
            // tabs this gives x values of -300, -100, 100 and 300.
            var deltaPos = width / m_TabNum;
            for (int i = 0; i < m_TabNum - 1; i++)
            {
                m_BigTabPos[i] = new Vector2((i + 1) * deltaPos - 0.5f * width, yAxis);
            }

            m_BigTabTxt = m_BigTab.transform.GetChild(0).GetComponent<Text>();

            OnClickTab(2);
        }

        public void BehaviourUpdate()
        {
        }

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                    OnClickTab(0);
                    break;
                case GameEvent.CLICK_TAB_100_BALL:
                    OnClickTab(1);
                    break;
                case GameEvent.CLICK_TAB_LEVEL:
                    OnClickTab(2);
                    break;
                case GameEvent.CLICK_TAB_CLASSIC:
                    OnClickTab(3);
                    break;
                case GameEvent.CLICK_TAB_BALL:
                    OnClickTab(4);
                    break;
            }
        }

        /// <summary>
        /// Moves the spacer object to the tab's sibling index, then places the highlight and sets
        /// its label, all from the same index.
        /// </summary>
        private void OnClickTab(int indexTab)
        {
            m_SpaceTab.transform.SetSiblingIndex(indexTab);
            m_BigTabRect.anchoredPosition = m_BigTabPos[indexTab];
            m_BigTabTxt.text = m_BigTabNames[indexTab];
        }
    }
}
