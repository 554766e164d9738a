// Stand-in for the Unity engine: UI Text; it holds its text and draws nothing.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
