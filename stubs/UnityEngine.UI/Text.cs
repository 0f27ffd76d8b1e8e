// Stand-in for Unity's UI Text: holds its string, font size and color; nothing is drawn (the host can print it).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }
}
