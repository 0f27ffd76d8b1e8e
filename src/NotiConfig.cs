/*
 * Holds settings for one scheduled notification, and GetRandomMsg picks one of several message
 * texts.
 */
namespace DORLAVIA
{
    using UnityEngine;

    public class NotiConfig : ScriptableObject
    {
        [Tooltip("Noti title")]
        public string Title;
        [Tooltip("Noti small icon (exclude extension)")]
        public string SmallIc = "ic_launcher";
        [Tooltip("Noti large icon (exclude extension)")]
        public string LargeIc = "ic_launcher";
        [Tooltip("Noti message")]
        public string[] Msgs;
        [Tooltip("Noti sound (exclude extension)")]
        public string Sound = "default_sound";
        [Tooltip("Noti schedule type")]
        public ScheduleType Type;
        [Tooltip("Noti time delay (in mins, 0 is immediately)")]
        public int TimeDelay;
        [Tooltip("Noti time static ")]
        public TimeSimple TimeStatic;
        [Tooltip("Noti vibration")]
        public bool IsVibration;

        public bool isTest;

        public string GetRandomMsg()
        {
            // The integer Random.Range excludes its maximum, so the index falls between 0 and
            // Msgs.Length - 1.
            return Msgs[Random.Range(0, Msgs.Length)];
        }
    }

    [System.Serializable]
    public class TimeSimple
    {
        public int hour;
        public int min;
    }

}
