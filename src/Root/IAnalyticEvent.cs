/*
 * Analytics sink whose PushEvent value defaults to 1 and whose param defaults to null.
 */
using System.Collections.Generic;

namespace Root
{
    public interface IAnalyticEvent
    {
        void Init();

        void PushEvent(string eventName, float value = 1.0f, Dictionary<string, object> param = null);
    }
}
