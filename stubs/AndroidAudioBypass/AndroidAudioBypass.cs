// Stand-in for the AndroidAudioBypass plugin (Torteno.Audio): a low-latency sound source; nothing is heard, so Play
// only counts.
using System;

namespace Torteno.Audio
{
    public class AndroidAudioBypass
    {
        [Serializable]
        public class BypassAudioSource
        {
            /// <summary>How many times Play was called.</summary>
            public int playCount;

            public void Play() => playCount++;
        }
    }
}
