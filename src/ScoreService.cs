using Root;

namespace DORLAVIA
{
    /// <summary>
    /// The best score of each leaderboard, kept in the data service under the board id.
    /// </summary>
    public class ScoreService
    {
        private const string BEST_SCORE_KEY = "BestScore_";

        private IDataService m_Data;

        public ScoreService(IDataService data)
        {
            m_Data = data;
        }

        public void SetNewBestHighScore(int score, string leaderboardId)
        {
            if (score > GetBestHighScore(leaderboardId))
            {
                m_Data.SetObject(BEST_SCORE_KEY + leaderboardId, score);
            }
        }

        public int GetBestHighScore(string leaderboardId)
        {
            return m_Data.GetObject(BEST_SCORE_KEY + leaderboardId, 0);
        }
    }
}
