// Stand-in for the Facebook SDK (Facebook.Unity): FB is initialized once Init is called (at once: there is no network
// to wait for), then records and prints each app event it is asked to log. IResult/IGraphResult are the shapes of a
// Graph API answer.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public static class FB
    {
        /// <summary>Every event logged, in order, for tests to read.</summary>
        public static readonly List<string> LoggedEvents = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string line = logEvent + " " + valueToSum;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    line += " " + p.Key + "=" + p.Value;
                }
            }
            LoggedEvents.Add(line);
            Debug.Log("FB event: " + line);
        }
    }
}
