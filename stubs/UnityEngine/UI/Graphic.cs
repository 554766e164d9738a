// Stand-in for the Unity engine: UI Graphic, the base of Text and Image; it holds its values and draws nothing.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }
}
