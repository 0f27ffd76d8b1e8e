// Stand-in for Unity's RectOffset: the padding of a layout group (only its top is kept).
namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int top { get; set; }

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.top = top;
        }
    }
}
