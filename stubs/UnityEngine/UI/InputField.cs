// Stand-in for the Unity engine: UI InputField; it holds the typed text and draws nothing.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
