/*
 * Holds four leaderboard strings named by game mode, a user-row prefab and two arrays of flag
 * sprites.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Services/LeaderBoard")]
    public class LeaderBoardData : ScriptableObject
    {
        public string balls100Score;
        public string levelBest;
        public string levelStar;
        public string classicTurn;

        public LBUserUI prefabUserUI;

        public Sprite[] flagNormal;
        public Sprite[] flagSpecial;
    }
}
