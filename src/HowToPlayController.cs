/*
 * Pages through a fixed array of how-to-play guide objects. m_PreviousTut holds the shown page;
 * ShowTut hides it, shows the requested one, sets back/next visibility and writes the "page/total"
 * text. BehaviourStart must run first so m_TutLen is set and all pages start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
	public class HowToPlayController : MonoBehaviour, IEventBehaviour, IEventListener
	{
		[SerializeField]
		private GameObject m_PanelHowToPlay;

		[SerializeField]
		private GameObject[] m_TutGuides;

		[SerializeField]
		private GameObject m_BackBtn;

		[SerializeField]
		private GameObject m_NextBtn;

		[SerializeField]
		private Text m_PageTxt;

		private int m_TutLen;

		private int m_PreviousTut;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
		{
			switch (gameEvent)
			{
			case GameEvent.CLICK_CLOSE_HTP:
				HidePanelTut();
				break;
			case GameEvent.CLICK_HTP:
				ShowPanelTut();
				break;
			// No bounds check here; hiding back on page 0 and next on the last page keeps the
			// index within 0..m_TutLen-1.
			case GameEvent.CLICK_NEXT_HTP:
				ShowTut(m_PreviousTut + 1);
				break;
			case GameEvent.CLICK_BACK_HTP:
				ShowTut(m_PreviousTut - 1);
				break;
			}
		}

		public void BehaviourFixedUpdate(float deltaTime)
		{
		}

		public void BehaviourStart(EventController eventController)
		{
			m_PanelHowToPlay.SetActive(value: false);
			m_BackBtn.GetComponent<ButtonTut>().Init();
			m_NextBtn.GetComponent<ButtonTut>().Init();
			m_TutLen = m_TutGuides.Length;
			for (int i = 0; i < m_TutLen; i++)
			{
				m_TutGuides[i].SetActive(value: false);
			}
			// The panel stays hidden, but page 0 is already active for the first open.
			ShowTut(0);
		}

		public void BehaviourUpdate()
		{
		}

		private void ShowPanelTut()
		{
			m_PanelHowToPlay.SetActive(value: true);
			ShowTut(0);
		}

		private void HidePanelTut()
		{
			m_PanelHowToPlay.SetActive(value: false);
		}

		private void ShowTut(int tutId)
		{
			m_TutGuides[m_PreviousTut].SetActive(value: false);
			m_TutGuides[tutId].SetActive(value: true);
			m_PreviousTut = tutId;
			// Back is hidden on the first page and next on the last.
			if (tutId == 0)
			{
				m_BackBtn.SetActive(value: false);
				m_NextBtn.SetActive(value: true);
			}
			else if (tutId == m_TutLen - 1)
			{
				m_NextBtn.SetActive(value: false);
				m_BackBtn.SetActive(value: true);
			}
			else
			{
				m_BackBtn.SetActive(value: true);
				m_NextBtn.SetActive(value: true);
			}
			// The int addition happens before string concatenation, so tutId 2 with five guides
			// gives "3/5".
			m_PageTxt.text = tutId + 1 + "/" + m_TutLen;
		}
	}
}
