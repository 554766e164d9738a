// Stand-in for the Unity engine: UI Image; it holds its sprite and draws nothing.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
