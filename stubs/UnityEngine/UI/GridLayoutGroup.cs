// Stand-in for the Unity engine: UI GridLayoutGroup; it holds its layout settings and lays nothing out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public RectOffset padding { get; set; } = new RectOffset();
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}
