// Stand-in for the Unity engine: GameObject and Transform (skeleton, to be filled).
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public Transform transform { get; internal set; }
    }

    public class Transform : Component
    {
    }
}
