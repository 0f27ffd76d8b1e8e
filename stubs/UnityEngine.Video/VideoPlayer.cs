// Stand-in for Unity's VideoPlayer: holds its url and play state; no frames are decoded, so texture stays null.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public Texture texture => null;

        public void Play() => isPlaying = true;
    }
}
