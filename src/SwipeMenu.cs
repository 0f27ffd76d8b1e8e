/*
 * Runs a horizontal tab menu that the user swipes between. Init lays the tabs out one tab width
 * apart and records the content limits. The drag handlers note the press, clamp the content while
 * dragging, and on release step MinTabIndex and report it. When not dragging, Update eases the
 * content, the big tab icon and the lines toward the positions for the chosen index. SetBotTab and
 * SetLine must be called before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwipeMenu : MonoBehaviour {
	[SerializeField]
	private RectTransform m_ContentPanel;
	[SerializeField]
	private RectTransform[] m_Tabs;
	[SerializeField]
	private RectTransform m_Center;
	[SerializeField]
	private RectTransform[] m_Lines;

	private float[] m_TabsPos;

	public bool IsDragging;

	private float   m_TabDistance;
	private float   m_SizeTab;
	private int     m_TabLength;

	public int MinTabIndex = 2;

	private IChooseSwipeTab m_ScreenController;

	private Vector2    startPos;
	
	private Vector2    m_MinPos;
	private Vector2    m_MaxPos;
	private Vector2 [] m_BigTabIconPos;
	private RectTransform m_BigTabMove;
	private Vector2 [,] m_LinePos;
	private RectTransform [] m_LineRect;
	private const float SPEED=8f;
	public void SetBotTab(RectTransform bigTabMove, Vector2[] bigTabPos) {
		m_BigTabMove    =  bigTabMove;
		m_BigTabIconPos =  bigTabPos;
	}

	public void SetLine(RectTransform[] lineRect, Vector2[,] linePos) {
		m_LineRect = lineRect;
		m_LinePos  = linePos;
	}

	public void Init(IChooseSwipeTab screenController) {
		m_ScreenController = screenController;

		m_SizeTab   = m_Tabs [0].rect.width;
		m_TabLength = m_Tabs.Length;
		m_TabsPos   = new float[m_TabLength];
		m_TabDistance = Mathf.Abs(m_Tabs[0].anchoredPosition.x-m_Tabs[1].anchoredPosition.x);
		for (int i = 0; i < m_TabLength; i ++)
		{
			if (m_Tabs [i] != null) {
				// Centres the middle tab. For example, 5 tabs 100 wide sit at -200, -100, 0, 100
				// and 200.
				m_TabsPos [i] = m_SizeTab * (i - m_TabLength / 2);
				m_Tabs[i].anchoredPosition = new Vector3 (m_TabsPos[i], 0, 0);
			}
		}
		for (int i = 0; i < m_Lines.Length; i ++) {
			Vector2 curPos = m_Lines [i].anchoredPosition;
			// For example, with tab width 100 the lines go to -150, -50, 50 and 150.
			curPos.x = -1.5f * m_SizeTab + i * m_SizeTab;
			m_Lines [i].anchoredPosition = curPos;
		}
		m_MinPos= m_Tabs[0].anchoredPosition+m_ContentPanel.anchoredPosition;
		m_MaxPos= m_Tabs[m_TabLength-1].anchoredPosition+m_ContentPanel.anchoredPosition;
	}

	private void Update () {
		if (!IsDragging)
		{
			// Moves the content opposite to the tab's offset, which centres the chosen tab. Index
			// 2 of 5 needs a content x of 0.
			LerpToTab (-m_TabsPos [MinTabIndex]);
			LerpMoveBigTab (m_BigTabIconPos [MinTabIndex]);
			LerpLine (MinTabIndex);
		}
	}

	public void StartDrag(BaseEventData eventData) {
		IsDragging = true;
		PointerEventData pointerData = (PointerEventData) eventData;
		startPos = pointerData.position;
	}

	public void StopDrag(BaseEventData eventData) {
		PointerEventData pointerData = (PointerEventData) eventData;
		Vector2 endPos = pointerData.position;
		Vector2 dis    = startPos - endPos;
		// Scales the drag by screen width. For example, 150 px on a 1080 px screen gives about 22,
		// above the threshold of 15.
		dis = dis * 159 / Screen.width;
		if (Mathf.Abs(dis.x) > 15) {
			// A rightward drag selects the previous tab, and a leftward drag the next. The index
			// is kept within 0 to 4.
			if (dis.x < 0) {
				MinTabIndex--;
				if (MinTabIndex < 0) {
					MinTabIndex = 0;
				}
			} else if (dis.x > 0) {
				MinTabIndex++;
				if (MinTabIndex > 4) {
					MinTabIndex = 4;
				}
			}
		}
		// The controller is told the index even when the swipe was too short to change it.
		m_ScreenController.ChooseTabBySwipeIndex (MinTabIndex);
		IsDragging = false;
	}

	public void OnDrag(BaseEventData eventData) {
		if(m_ContentPanel.anchoredPosition.x > m_MaxPos.x){
			m_ContentPanel.anchoredPosition = m_MaxPos;
		}else if(m_ContentPanel.anchoredPosition.x < m_MinPos.x){
			m_ContentPanel.anchoredPosition = m_MinPos;
		}else{
			IsDragging = true;	
		}
	}

	private void LerpToTab(float position) {
		// The lerp factor is deltaTime times 8, about 0.13 per frame at 60 fps. The content eases
		// toward the target without passing it.
		float newX = Mathf.Lerp (m_ContentPanel.anchoredPosition.x, position, Time.deltaTime * SPEED);
		Vector2 newPosition = new Vector2 (newX, m_ContentPanel.anchoredPosition.y);
		m_ContentPanel.anchoredPosition = newPosition;
	}

	private void LerpMoveBigTab(Vector2 position) {
		Vector2 newPosition = Vector2.Lerp (m_BigTabMove.anchoredPosition, position, Time.deltaTime * SPEED);
		m_BigTabMove.anchoredPosition = newPosition;
	}

	private void LerpLine(int index) {
		for (int i = 0; i < m_LineRect.Length; i ++) {
			Vector2 newPosition = Vector2.Lerp (m_LineRect [i].anchoredPosition, m_LinePos [index, i], Time.deltaTime * SPEED);
			m_LineRect [i].anchoredPosition = newPosition;
		}
	}

	public void SetMinTabIndex(int index) {
		MinTabIndex = index;
	}
}
