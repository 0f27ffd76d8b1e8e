/*
 * Loads and saves player data and reports scores on game events. UserData and GameProgressData go
 * through the DataSecure store and level states through DataNormal. LoadData runs at start, and
 * SaveData runs when the app is paused or quits. On win, game-over and pause events it updates
 * local bests and submits leaderboard scores through the Score service, depending on the current
 * game mode.
 */
using Archon.SwissArmyLib.Utils;
using UnityEngine;

namespace DORLAVIA
{
    public class DataController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField] private UserData m_UserData;

        [SerializeField] private GameProgressData m_GameProgress;

        [SerializeField] private ListLevelsData m_ListLevelData;

        [SerializeField] private RewardData m_RewardData;

        [SerializeField] private LeaderBoardData m_LeaderBoardData;

        /// <summary>
        /// Storage keys; renaming one means data saved under the old key is no longer found.
        /// </summary>
        public const  string USER_DATA_KEY     = "UserData";
        private const string GAME_PROGRESS_KEY = "GameProgress";
        private const string LEVEL_STATE       = "LevelState";

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_WIN:
                    // Level

                    if (Components.GameMode == Mode.Level)
                    {
                        m_GameProgress.SetScoreLevel(m_GameProgress.NewScore, m_ListLevelData);
                        m_ListLevelData.SetStarCurrentLevel(m_GameProgress.StarLevel);
                        m_ListLevelData.SetUnlockNextLevel();

                        var      levelList      = m_ListLevelData.levelStates;
                        
                        // The star total sums every level, while amountLevelSolved is the position
                        // of the last level with any star, not a count: stars 3, 0, 2, 0 give 5
                        // stars and 3 solved.
                        int starCount = 0;
                        var amountLevelSolved = 0;

                        for (int i = 0; i < levelList.Length; i++)
                        {
                            starCount += levelList[i].Star;
                            if (levelList[i].Star > 0) amountLevelSolved = i + 1;
                        }

                        ServicesManager.Score().SetNewBestHighScore(starCount, m_LeaderBoardData.levelStar);
                        ServicesManager.Score().SetNewBestHighScore(amountLevelSolved, m_LeaderBoardData.levelBest);
                    }


                    // In Level mode the block below does nothing, since it acts only in OneHundred
                    // mode.
                    goto case GameEvent.TEST_GAME_OVER;
                case GameEvent.TEST_GAME_OVER:
                    // 100 balls (a win ends the round too)

                    if (Components.GameMode == Mode.OneHundred)
                    {
                        int current = m_GameProgress.ScoreBalls100;
                        if (current > m_GameProgress.BestScore100)
                        {
                            m_GameProgress.BestScore100 = current;
                        }

                        // Submitted even when it does not beat the local best.
                        ServicesManager.Score().SetNewBestHighScore(current, m_LeaderBoardData.balls100Score);
                    }


                    break;
                case GameEvent.CLICK_PAUSE:
                    if (Components.GameMode == Mode.OneHundred)
                    {
                        int current = m_GameProgress.ScoreBalls100;

                        ServicesManager.Score().SetNewBestHighScore(current, m_LeaderBoardData.balls100Score);
                    }

                    if (Components.GameMode == Mode.Classic)
                    {
                        // Submits the local best, not the current run's turn count.
                        int current = m_GameProgress.BestTurnClassic;

                        ServicesManager.Score().SetNewBestHighScore(current, m_LeaderBoardData.classicTurn);


                        // A higher best on the score service's board overrides the local value;
                        // a lower one leaves it.
                        m_GameProgress.BestTurnClassic = Mathf.Max(m_GameProgress.BestTurnClassic, ServicesManager.Score().GetBestHighScore(m_LeaderBoardData.classicTurn));
                    }


                    break;
            }
        }

        [EasyButtons.Button]
        public void LoadData()
        {
            m_UserData.ResetAll();
            m_GameProgress.ResetAll();

            m_UserData.Clone(ServicesManager.DataSecure().GetObject(USER_DATA_KEY, m_UserData));
            m_GameProgress.Clone(ServicesManager.DataSecure().GetObject(GAME_PROGRESS_KEY, m_GameProgress));


            // Must follow the progress load, since RewardData.Init is given the loaded progress.
            m_RewardData.Init(m_GameProgress);

            // Level states live in the DataNormal store, apart from the secure user and progress
            // data.
            var levelStates = ServicesManager.DataNormal().GetObject<LevelState[]>(LEVEL_STATE, null);
            m_ListLevelData.InitLevelStates(levelStates);
            m_ListLevelData.CheckUnlockAll();

            // Needs at least one level state after InitLevelStates; a first level with any star
            // feeds the tutorial check.
            Systems.Tutorial.CheckIsDone(ServicesManager.DataNormal(), m_ListLevelData.levelStates[0].Star > 0);
        }

        [EasyButtons.Button]
        public void SaveData()
        {
            ServicesManager.DataSecure().SetObject(USER_DATA_KEY, m_UserData);
            // Logs the stored string read back from the secure store right after writing it.
            Debug.Log(ServicesManager.DataSecure().GetString(USER_DATA_KEY));

            ServicesManager.DataSecure().SetObject(GAME_PROGRESS_KEY, m_GameProgress);
            ServicesManager.DataNormal().SetObject(LEVEL_STATE,       m_ListLevelData.levelStates);
        }

        public void BehaviourStart(EventController eventController)
        {
            LoadData();
            // Broadcast after loading so listeners show the loaded ruby total.
            eventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Saves only when the app goes into the background, not when it resumes.
            if (pauseStatus)
            {
                SaveData();
                
            }
        }

        void OnApplicationQuit()
        {
            SaveData();
            
        }
    }
}
