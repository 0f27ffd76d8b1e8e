// Stand-in for Facebook's Graph API, asked for a player's info: there is no network, so the answer is built from what FB
// offers here: the player's id once FB is initialized, an error before.
using System;

namespace Facebook.Unity
{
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
