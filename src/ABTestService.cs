using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// A/B values: each is the PlayerPrefs int of the same key, 0 (the control group) when unset.
    /// </summary>
    public class ABTestService
    {
        public int GetValue(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }
    }
}
