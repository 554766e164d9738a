/*
 * Grid cell component holding integer coordinates, an obstacle flag, and the per-search costs and
 * parent link that AStarController writes.
 */
using UnityEngine;

namespace Common.AStar
{
    public class AStarNode : MonoBehaviour
    {
        public int x;
        public int y;

        public AStarNode parent;
        public bool isObstacle;

        public float hCost;
        public float gCost;

        public AStarNode(int pX, int pY)
        {
            this.x = pX;
            this.y = pY;
        }

        public float fCost
        {
            get { return gCost + hCost; }
        }
    }
}
