using System;

namespace Root
{
    /// <summary>
    /// Progress of one daily mission for the current day.
    /// </summary>
    [Serializable]
    public class MissionData
    {
        public string KeyName;
        public int Value;
        public bool IsClaimed;

        public MissionData()
        {
        }

        public MissionData(string keyName)
        {
            KeyName = keyName;
        }
    }
}
