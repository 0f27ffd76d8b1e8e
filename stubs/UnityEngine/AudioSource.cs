// Stand-in for Unity's AudioSource: holds mute and the clips it was asked to play; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        /// <summary>Every clip PlayOneShot was given, in order, muted or not, for tests to read.</summary>
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public bool mute { get; set; }

        /// <summary>Nothing is heard here; the clip is only recorded.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            playedClips.Add(clip);
        }
    }
}
