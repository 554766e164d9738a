// Stand-in for the Unity engine: UI Toggle; it holds its state and draws nothing.
namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }
}
