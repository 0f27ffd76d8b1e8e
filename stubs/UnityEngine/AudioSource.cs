// Stand-in for Unity's AudioSource: holds mute; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }

        /// <summary>Nothing is heard here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
