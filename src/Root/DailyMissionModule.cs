/*
 * Keeps per-key daily mission progress and claim flags, stored through IDataService under a save
 * key, with rules supplied by SetConfig. Each progress read or write first calls CheckNewDay. On a
 * new calendar day, once the change hour is reached, it replaces all progress with fresh entries
 * and stores the current time as the last day. SetConfig must run before any lookup, since both
 * dictionaries are filled there. Changes stay in memory until SaveData writes and saves them.
 * Reward, skip cost and skip flag read only the config and skip the day check.
 */
using System;
using System.Collections.Generic;

namespace Root
{
    public class DailyMissionModule : IDailyMissionService
    {
        /// <summary>
        /// Key under which the whole key-to-MissionData dictionary is stored.
        /// </summary>
        private string m_SaveKey;
        /// <summary>
        /// Key under which the time of the last reset, or of the first run, is stored.
        /// </summary>
        private string m_LastDayKey;
        /// <summary>
        /// Hour of day at which a new day's reset may happen; GetSecondsRemainTime also counts to
        /// it.
        /// </summary>
        private int m_HourChangeDay;

        private IDataService m_Data;

        /// <summary>
        /// Null until LoadLastDay first reads storage; after that it is the in-memory copy of the
        /// stored time.
        /// </summary>
        private DateTime? m_LastDay;
        private Dictionary<string, DailyMissionConfig> m_Configs;
        private Dictionary<string, MissionData> m_MissionData;

        public DailyMissionModule(string saveKey, string lastDayKey, int hourChangeDay, IDataService data)
        {
            m_SaveKey = saveKey;
            m_LastDayKey = lastDayKey;
            m_HourChangeDay = hourChangeDay;
            m_Data = data;
            m_Configs = new Dictionary<string, DailyMissionConfig>();
            m_MissionData = new Dictionary<string, MissionData>();
        }

        /// <summary>
        /// Configs are merged by KeyName: a later entry replaces an earlier one with the same name,
        /// and configs from earlier calls stay. Saved progress is then loaded and replaces the
        /// dictionary made in the constructor.
        /// </summary>
        public void SetConfig(DailyMissionConfig[] configs)
        {
            for (int i = 0; i < configs.Length; i++)
            {
                m_Configs[configs[i].KeyName] = configs[i];
            }

            /// Load mission data
            m_MissionData = m_Data.GetObject<Dictionary<string, MissionData>>(m_SaveKey, null);
            // With nothing saved, GetObject returns the null default, so every configured key gets
            // a fresh entry, which is also written back.
            if (m_MissionData == null)
            {
                SetEmptyMissionData();
            }

            // A key configured after the data was saved starts fresh.
            foreach (var keyName in m_Configs.Keys)
            {
                if (!m_MissionData.ContainsKey(keyName))
                {
                    m_MissionData[keyName] = new MissionData(keyName);
                }
            }
        }

        /// <summary>
        /// Clearing also drops saved keys that have no config. The empty set is passed to
        /// SetObject, but Save is not called here.
        /// </summary>
        private void SetEmptyMissionData()
        {
            if (m_MissionData != null)
            {
                m_MissionData.Clear();
            }
            else
            {
                m_MissionData = new Dictionary<string, MissionData>();
            }

            foreach (var keyName in m_Configs.Keys)
            {
                m_MissionData[keyName] = new MissionData(keyName);
            }
            m_Data.SetObject(m_SaveKey, m_MissionData);
        }

        private void CheckNewDay()
        {
            // The calendar day is compared, year included.
            DateTime lastDay = LoadLastDay();
            DateTime todayTime = DateTime.Now;

            // Only the date part is compared, though the stored value holds the full time of the
            // reset. Example with m_HourChangeDay 4: on the next day, a call at 03:00 returns
            // without resetting and a call at 04:10 resets.
            if (lastDay.Date == todayTime.Date)
            {
                // Same day, do nothing
                return;
            }
            // Mission only reset in the day after the change hour
            if (todayTime.Hour >= m_HourChangeDay)
            {
                SetEmptyMissionData();
                // Storing the current time marks today as done, so later calls today take the
                // early return above.
                SaveLastDay();
            }
        }

        private DateTime LoadLastDay()
        {
            // Read once and cached; with nothing stored the default is the current time, which
            // is stored, so the first run on a fresh install never resets and a later day does.
            if (m_LastDay == null)
            {
                DateTime dateTime = m_Data.GetObject<DateTime>(m_LastDayKey, DateTime.Now);
                m_LastDay = dateTime;
                m_Data.SetObject(m_LastDayKey, dateTime);
            }

            return m_LastDay.Value;
        }
        private void SaveLastDay()
        {
            DateTime dateTime = DateTime.Now;
            m_LastDay = dateTime;
            m_Data.SetObject(m_LastDayKey, dateTime);
        }

        public int GetValue(string keyName)
        {
            // Every progress accessor runs CheckNewDay first, so after the reset hour a read never
            // returns the previous day's progress.
            CheckNewDay();
            return m_MissionData[keyName].Value;
        }

        public int GetConditionValue(string keyName)
        {
            CheckNewDay();
            return m_Configs[keyName].ConditionValue;
        }

        public bool IsClaimedReward(string keyName)
        {
            CheckNewDay();
            return m_MissionData[keyName].IsClaimed;
        }

        /// <summary>
        /// Only here is progress persisted with Save; AddValue, SetValue and ClaimReward change
        /// memory only.
        /// </summary>
        public void SaveData()
        {
            m_Data.SetObject(m_SaveKey, m_MissionData);
            m_Data.Save();
        }

        public void ClaimReward(string keyName)
        {
            CheckNewDay();
            m_MissionData[keyName].IsClaimed = true;
        }

        public void AddValue(string keyName, int value)
        {
            CheckNewDay();
            m_MissionData[keyName].Value += value;
        }

        public void SetValue(string keyName, int value)
        {
            CheckNewDay();
            m_MissionData[keyName].Value = value;
        }

        public void SetValueIfHigher(string keyName, int value)
        {
            CheckNewDay();
            if (value > m_MissionData[keyName].Value)
            {
                m_MissionData[keyName].Value = value;
            }
        }

        public bool IsProgressDone(string keyName)
        {
            CheckNewDay();
            // A value equal to the condition counts as done: for example, 3 of 3.
            return m_MissionData[keyName].Value >= m_Configs[keyName].ConditionValue;
        }

        public int GetReward(string keyName)
        {
            // No CheckNewDay here: it reads only the static config.
            return m_Configs[keyName].RewardEarn;
        }

        public int GetSkipCost(string keyName)
        {
            return m_Configs[keyName].SkipCost;
        }

        public bool IsCanSkip(string keyName)
        {
            return m_Configs[keyName].IsCanSkip;
        }

        /// <summary>
        /// Return if mission not claimed yet
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public bool IsRewardUnClaim(string keyName)
        {
            // Both calls run CheckNewDay, so a reset can happen inside this check.
            return IsProgressDone(keyName) && !IsClaimedReward(keyName);
        }

        /// <summary>
        /// Uses only the clock and m_HourChangeDay. The cast truncates to whole seconds.
        /// </summary>
        public uint GetSecondsRemainTime()
        {
            DateTime time = DateTime.Now;
            DateTime timeNextReset;
            // Example: with m_HourChangeDay 4, at 22:30 the next reset is 04:00 tomorrow, 19800
            // seconds away.
            if (time.Hour < m_HourChangeDay)
            {
                // Before the change hour, the reset is later today: at 01:00 with hour 4 it is
                // 10800 seconds away.
                timeNextReset = time.Date.AddHours(m_HourChangeDay);
            }
            else
            {
                timeNextReset = time.Date.AddDays(1).AddHours(m_HourChangeDay);
            }
            return (uint)(timeNextReset - time).TotalSeconds;
        }
    }
}
