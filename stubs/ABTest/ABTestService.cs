// Stand-in for the remote A/B test values: each is the PlayerPrefs int of the same key, 0 (the control group) when unset.
using UnityEngine;

namespace Net.Services.ABTest
{
    public class ABTestService
    {
        public int GetValue(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }
    }
}
