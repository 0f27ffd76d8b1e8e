using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// One leaderboard row: rank, name, score and country flag. Level rows show a second number.
    /// </summary>
    public class LBUserUI : EnhancedScrollerCellView
    {
        [SerializeField] private Text m_Rank;
        [SerializeField] private Text m_Name;
        [SerializeField] private Text m_Score;
        [SerializeField] private Text m_SubScore;
        [SerializeField] private Image m_Flag;

        private int m_DataIndex;

        /// <summary>
        /// Keeps the row's data index; the rank is the index plus one, as LeaderBoardSystem counts.
        /// </summary>
        public void SetData(int dataIndex)
        {
            m_DataIndex = dataIndex;
            m_Rank.text = (dataIndex + 1).ToString();
        }

        public void SetDataClassic(int rank, string name, int turns)
        {
            SetRow(rank, name, turns);
            m_SubScore.gameObject.SetActive(false);
        }

        public void SetData100ball(int rank, string name, int score)
        {
            SetRow(rank, name, score);
            m_SubScore.gameObject.SetActive(false);
        }

        public void SetDataLevel(int rank, string name, int a, int b)
        {
            SetRow(rank, name, a);
            m_SubScore.gameObject.SetActive(true);
            m_SubScore.text = b.ToString();
        }

        public void SetFlag(Sprite flag)
        {
            m_Flag.sprite = flag;
        }

        private void SetRow(int rank, string name, int score)
        {
            m_Rank.text = rank.ToString();
            m_Name.text = name;
            m_Score.text = score.ToString();
        }
    }
}
