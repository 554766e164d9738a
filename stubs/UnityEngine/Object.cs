// Stand-in for the Unity engine: UnityEngine.Object (skeleton, to be filled).
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
