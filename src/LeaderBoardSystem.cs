using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using Root;
namespace DORLAVIA
{
    /// <summary>
    /// Supplies leaderboard rows for three modes: Classic, OneHundred and Level. Each SetData call
    /// stores the score dictionary and builds a user list from its keys in the dictionary's
    /// enumeration order. That list index becomes the rank, with idx + 1 shown. SetMode chooses
    /// which list the cell callbacks and EnhancedScroller delegate methods read. Names and flags
    /// are looked up per user from dictionaries passed in beforehand.
    /// </summary>
    public class LeaderBoardSystem : IEnhancedScrollerDelegate
    {
        private const string NAME_PREFIX = "Player ";
        private Dictionary<string, int> m_ScoresClassic;
        private Dictionary<string, int> m_ScoresBalls100;
        private Dictionary<string, Score2> m_ScoresLevel;
        private List<string> m_UsersClassic;
        private List<string> m_UsersBalls100;
        private List<string> m_UsersLevel;
        private Dictionary<string, string> m_UsersName;
        private Dictionary<string, string> m_UsersCountry;
        private Dictionary<string, Sprite> m_CountryFlag;
        private Mode m_Mode;
        private LBUserUI m_Prefab;
        public LeaderBoardSystem()
        {
        }
        public void SetFlag(Dictionary<string, string> userCountry, Dictionary<string, Sprite> countryFlag)
        {
            m_UsersCountry = userCountry;
            m_CountryFlag = countryFlag;
        }
        public void SetUsersName(Dictionary<string, string> names)
        {
            m_UsersName = names;
        }
        public void SetUserViewPrefab(LBUserUI prefab)
        {
            m_Prefab = prefab;
        }
        /// <summary>
        /// The old cells are cleared first. If no data was set for this mode, the view stays empty.
        /// </summary>
        public void ShowDataClassic(LoopVerticalScrollRect scrollRect)
        {
            scrollRect.ClearCells();
            if (m_ScoresClassic == null) return;
            scrollRect.InitScroll(m_ScoresClassic.Count);
        }
        public void ShowDataBalls100(LoopVerticalScrollRect scrollRect)
        {
            scrollRect.ClearCells();
            if (m_ScoresBalls100 == null) return;
            scrollRect.InitScroll(m_ScoresBalls100.Count);
        }
        public void ShowDataLevel(LoopVerticalScrollRect scrollRect)
        {
            scrollRect.ClearCells();
            if (m_ScoresLevel == null) return;
            scrollRect.InitScroll(m_ScoresLevel.Count);
        }
        public void SetMode(Mode mode)
        {
            m_Mode = mode;
        }
        public bool IsHaveData(Mode mode)
        {
            if (mode == Mode.Classic && m_UsersClassic != null)
            {
                return m_UsersClassic.Count > 0;
            }
            if (mode == Mode.OneHundred && m_UsersBalls100 != null)
            {
                return m_UsersBalls100.Count > 0;
            }
            if (mode == Mode.Level && m_UsersLevel != null)
            {
                return m_UsersLevel.Count > 0;
            }
            return false;
        }
        public void SetDataClassic(Dictionary<string, int> data)
        {
            m_ScoresClassic = data;
            m_UsersClassic = new List<string>(data.Keys);
        }
        public void SetDataBalls100(Dictionary<string, int> data)
        {
            m_ScoresBalls100 = data;
            m_UsersBalls100 = new List<string>(data.Keys);
        }
        public void SetDataLevel(Dictionary<string, Score2> data)
        {
            m_ScoresLevel = data;
            m_UsersLevel= new List<string>(data.Keys);
        }
        /// <summary>
        /// Fills one cell for the current mode only. Every listed user must have an entry in the
        /// names dictionary, or the lookup throws. In Level mode, score.y is passed before score.x.
        /// </summary>
        public void ScrollCellIndex(int idx, LBUserUI lbUser)
        {
            if (m_Mode == Mode.Classic && m_UsersClassic != null)
            {
                string userId = m_UsersClassic[idx];
                lbUser.SetDataClassic(idx + 1, m_UsersName[userId], m_ScoresClassic[userId]);
                ShowFlag(userId, lbUser);
            }
            if (m_Mode == Mode.OneHundred && m_UsersBalls100 != null)
            {
                string userId = m_UsersBalls100[idx];
                lbUser.SetData100ball(idx + 1, m_UsersName[userId], m_ScoresBalls100[userId]);
                ShowFlag(userId, lbUser);
            }
            if (m_Mode == Mode.Level && m_UsersLevel != null)
            {
                string userId = m_UsersLevel[idx];
                Score2 score = m_ScoresLevel[userId];
                lbUser.SetDataLevel(idx + 1, m_UsersName[userId], score.y, score.x);
                ShowFlag(userId, lbUser);
            }
        }

        /// <summary>
        /// Uses the flag under "us" when the user has no country or the country has no flag, so the
        /// flag dictionary must contain that key.
        /// </summary>
        private void ShowFlag(string userId, LBUserUI lbUser)
        {
            Sprite countryFlag = m_CountryFlag["us"];
            if(m_UsersCountry.ContainsKey(userId))
            {
                string country = m_UsersCountry[userId];
                if(m_CountryFlag.ContainsKey(country))
                {
                    countryFlag = m_CountryFlag[country];
                }
            }
            lbUser.SetFlag(countryFlag);
        }
        #region EnhancedScroller Handlers

        /// <summary>
        /// This returns 0 when no data has been set for the current mode.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            if (m_Mode == Mode.Classic && m_UsersClassic != null)
            {
                return m_UsersClassic.Count;
            }
            if (m_Mode == Mode.OneHundred && m_UsersBalls100 != null)
            {
                return m_UsersBalls100.Count;
            }
            if (m_Mode == Mode.Level && m_UsersLevel != null)
            {
                return m_UsersLevel.Count;
            }
            return 0;
        }
        /// <summary>
        /// Every row has the same fixed height.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 52.9f;
        }
        /// <summary>
        /// A recycled view is taken from the scroller for the stored prefab and given the data
        /// index.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            LBUserUI scrollCell = scroller.GetCellView(m_Prefab) as LBUserUI;
            scrollCell.SetData(dataIndex);
            return scrollCell;
        }
        #endregion
    }
}
