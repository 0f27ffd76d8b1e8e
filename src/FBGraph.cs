using System;
using Facebook.Unity;

namespace DORLAVIA
{
    /// <summary>
    /// Graph API helper for the debug tools. The Facebook SDK here has no Graph call, so the answer
    /// is built from what FB offers: the player's id once FB is initialized, an error before.
    /// </summary>
    public static class FBGraph
    {
        private class GraphResult : IGraphResult
        {
            public string RawResult { get; set; }
        }

        public static void GetPlayerInfo(string fbId, Action<IGraphResult> callback)
        {
            callback(new GraphResult
            {
                RawResult = FB.IsInitialized ? "{\"id\":\"" + fbId + "\"}" : "{\"error\":\"FB is not initialized\"}"
            });
        }
    }
}
