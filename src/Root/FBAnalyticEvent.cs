/*
 * Sends analytics events through the Facebook SDK. Events pushed before FB.IsInitialized is true
 * are dropped silently, and Init does nothing.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Root
{
    public class FBAnalyticEvent : IAnalyticEvent
    {

        public FBAnalyticEvent()
        {

        }

        public void Init()
        {

        }

        public void PushEvent(string eventName, float value = 1.0f, Dictionary<string, object> param = null)
        {
            if (FB.IsInitialized)
            {
                FB.LogAppEvent(eventName, value, param);
            }
        }
    }
}
