// Stand-in for the leaderboard's score server: it keeps the best score of each board id, in PlayerPrefs.
using UnityEngine;

namespace Net.Services.FB.LeaderBoard
{
    public class ScoreService
    {
        private const string BEST_SCORE_KEY = "BestScore_";

        public void SetNewBestHighScore(int score, string leaderboardId)
        {
            if (score > GetBestHighScore(leaderboardId))
            {
                PlayerPrefs.SetInt(BEST_SCORE_KEY + leaderboardId, score);
            }
        }

        public int GetBestHighScore(string leaderboardId)
        {
            return PlayerPrefs.GetInt(BEST_SCORE_KEY + leaderboardId, 0);
        }
    }
}
