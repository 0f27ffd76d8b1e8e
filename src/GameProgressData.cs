/*
 * Holds a player's progress for classic, level and 100-ball modes and reward tracking as an
 * editor-created asset. Clone copies from another instance, SetScoreLevel stores a level score
 * with its star count, ResetScoreLevel clears the current level result and ResetAll zeroes every
 * field.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Game/GameProgressData")]
    public class GameProgressData : ScriptableObject
    {
        [Header("Classic Mode")] public int BestTurnClassic;
        public int LastTurnClassic;

        [Header("Level Mode")] public int BestPassLevel;
        public int LastPlayLevel;
        public int ScoreLevel;
        public int StarLevel;

        [Header("100 balls")] public int ScoreBalls100;
        public int BestScore100;

        public int CurrentRewardScore;
        public int CurrentRewardIndex;

        [HideInInspector] public int LastScore;
        [HideInInspector] public int NewScore;

        /// <summary>
        /// Copies every Inspector-visible field from data but not LastScore or NewScore; data must
        /// not be null.
        /// </summary>
        public void Clone(GameProgressData data)
        {
            BestTurnClassic = data.BestTurnClassic;
            LastTurnClassic = data.LastTurnClassic;
            BestPassLevel = data.BestPassLevel;
            LastPlayLevel = data.LastPlayLevel;
            ScoreLevel = data.ScoreLevel;
            StarLevel = data.StarLevel;
            ScoreBalls100 = data.ScoreBalls100;
            CurrentRewardScore = data.CurrentRewardScore;
            CurrentRewardIndex = data.CurrentRewardIndex;
            BestScore100 = data.BestScore100;
        }

        public void SetScoreLevel(int score, ListLevelsData levelsData)
        {
            ScoreLevel = score;
            // Stars come from whatever level levelsData.GetCurrent returns, not from a passed
            // level, so that must be the level this score belongs to.
            var level = levelsData.GetCurrent();
            StarLevel = levelsData.GetStarFromScore(level, score);
        }

        /// <summary>
        /// Best and last records stay; only this level's result and the two hidden scores go to
        /// zero.
        /// </summary>
        public void ResetScoreLevel()
        {
            ScoreLevel = 0;
            StarLevel = 0;
            LastScore = 0;
            NewScore = 0;
        }

        public void ResetAll()
        {
            BestTurnClassic = 0;
            LastTurnClassic = 0;
            BestPassLevel = 0;
            LastPlayLevel = 0;
            ScoreLevel = 0;
            StarLevel = 0;
            ScoreBalls100 = 0;
            CurrentRewardScore = 0;
            CurrentRewardIndex = 0;
            BestScore100 = 0;

            LastScore = 0;
            NewScore = 0;
        }
    }
}
