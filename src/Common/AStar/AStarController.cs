/*
 * Finds a four-directional grid path between two AStarNode components using A*. InitMap must run
 * first: it captures the map object's children as a flat array plus the grid size, and GetNode
 * uses both to turn (x, y) into an array index. FindPath runs the search and stores the result for
 * GetLastFoundPath. The search writes gCost, hCost and parent directly onto the shared node
 * components, so those values reflect the latest search. GetNeighbours drops off-grid and obstacle
 * cells through GetNeighbourNode, and GetDistance supplies both the step cost and the heuristic.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.AStar
{
    public class AStarController
    {
        /// <summary>
        /// Shared instance, created on the first GetInstance call.
        /// </summary>
        private static AStarController instance;
        /// <summary>
        /// Grid size set by InitMap; GetNode bounds x by maxRow and y by maxColumn.
        /// </summary>
        private int maxRow;
        private int maxColumn;

        /// <summary>
        /// Cells in the child order of the map object; GetNode indexes this array by a formula, not
        /// by each node's own x and y.
        /// </summary>
        private AStarNode[] map;

        private AStarNode start;
        private AStarNode target;

        /// <summary>
        /// Result of the most recent FindPath; null until the first search.
        /// </summary>
        private List<AStarNode> foundPath;

        /// <summary>
        /// Overwritten by every search and read by GetNeighbourNode while it runs. True means an
        /// obstacle target is refused outright; false lets the path end on an obstacle target.
        /// </summary>
        private bool ignoreObstacleTarget = true;

        public AStarController()
        {

        }

        public static AStarController GetInstance()
        {
            if (instance == null)
            {
                instance = new AStarController();
            }

            return instance;
        }

        /// <summary>
        /// Reads each child's AStarNode in hierarchy order, so the children must be laid out the
        /// way GetNode's index formula expects. A child without the component leaves a null slot,
        /// which GetNode then treats like an off-grid cell.
        /// </summary>
        public void InitMap(GameObject pMap, int row, int column)
        {
            map = new AStarNode[pMap.transform.childCount];
            for (int i = 0; i < pMap.transform.childCount; i++)
            {
                map[i] = pMap.transform.GetChild(i).gameObject.GetComponent<AStarNode>();
            }
            maxRow = row;
            maxColumn = column;
        }

        /// <summary>
        /// Default overload: passes true, so an obstacle target always gives an empty path.
        /// </summary>
        public void FindPath(AStarNode start, AStarNode target)
        {
            foundPath = FindPathWithAStar(start, target, true);
        }

        public void FindPath(AStarNode start, AStarNode target, bool ignoreObstacleTarget)
        {
           foundPath = FindPathWithAStar(start, target, ignoreObstacleTarget);
        }

        /// <summary>
        /// Returns the same list object stored by the last FindPath. An empty list means the target
        /// was an obstacle, was unreachable, or was the start itself.
        /// </summary>
        public List<AStarNode> GetLastFoundPath()
        {
            return foundPath;
        }

        /// <summary>
        /// Returns the steps from the node after pStart up to pTarget inclusive, or an empty list
        /// if there is no path.
        /// </summary>
        private List<AStarNode> FindPathWithAStar(AStarNode pStart, AStarNode pTarget, bool pIgnoreObstacleTarget)
        {
            List<AStarNode> path = new List<AStarNode>();

            start = pStart;
            target = pTarget;
            ignoreObstacleTarget = pIgnoreObstacleTarget;

            // With the flag set, an obstacle target can never be entered, so the search is
            // skipped.
            if(ignoreObstacleTarget && target.isObstacle)
            {
                return path;
            }

            List<AStarNode> open = new List<AStarNode>();
            // close holds expanded nodes and uses a HashSet for fast lookups; open is a List
            // scanned in full on every step.
            HashSet<AStarNode> close = new HashSet<AStarNode>();

            open.Add(start);
            while(open.Count > 0)
            {
                AStarNode current = open[0];
                // Picks the lowest fCost, with ties going to the lower hCost (closer to the
                // target). On a full tie the earliest entry in open wins, which follows the order
                // neighbours were added.
                for(int i = 0; i < open.Count; i++)
                {
                    if(open[i].fCost < current.fCost || (open[i].fCost == current.fCost && open[i].hCost < current.hCost))
                    {
                        if (!current.Equals(open[i]))
                        {
                            current = open[i];
                        }
                    }
                }

                open.Remove(current);
                close.Add(current);

                // The target is only accepted when it is taken from open, not when first
                // discovered, so a cheaper route found in between can still replace its parent.
                if (current.Equals(target))
                {
                    path = RetracePath(start, current);
                    break;
                }

                foreach(AStarNode neighbour in GetNeighbours(current))
                {
                    if(close.Contains(neighbour))
                    {
                        continue;
                    }
                    // Adjacent cells are always distance 1 apart, so gCost counts steps.
                    float neighbourCostFromStart = current.gCost + GetDistance(current, neighbour);
                    // A node not yet in open is always initialised, which also replaces any gCost
                    // left from an earlier search. A node already in open is updated only when
                    // this route is cheaper.
                    if(neighbourCostFromStart < neighbour.gCost || !open.Contains(neighbour))
                    {
                        neighbour.gCost = neighbourCostFromStart;
                        neighbour.hCost = GetDistance(neighbour, target);
                        neighbour.parent = current;

                        if (!open.Contains(neighbour))
                        {
                            open.Add(neighbour);
                        }
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Follows parent links back from endNode and stops at startNode, so the start is excluded.
        /// For example, (0,0) → (0,1) → (1,1) gives [(0,1), (1,1)]. When the start is the end, the
        /// result is empty.
        /// </summary>
        private List<AStarNode> RetracePath(AStarNode startNode, AStarNode endNode)
        {
            List<AStarNode> path = new List<AStarNode>();
            AStarNode currentNode = endNode;

            while (currentNode != startNode)
            {
                path.Add(currentNode);
                currentNode = currentNode.parent;
            }
            path.Reverse();

            return path;
        }

        /// <summary>
        /// The up, down, right, left order decides the order nodes enter open, and so which node
        /// wins exact cost ties.
        /// </summary>
        private List<AStarNode> GetNeighbours(AStarNode node)
        {
            List<AStarNode> neighbours = new List<AStarNode>();

            // Temporary node that only carries the candidate coordinates into GetNeighbourNode.
            AStarNode up_pos_idx = new AStarNode(node.x, node.y + 1);
            AStarNode up = GetNeighbourNode(up_pos_idx, node);
            if (up != null)
            {
                neighbours.Add(up);
            }

            AStarNode down_pos_idx = new AStarNode(node.x, node.y - 1);
            AStarNode down = GetNeighbourNode(down_pos_idx, node);
            if (down != null)
            {
                neighbours.Add(down);
            }

            AStarNode right_pos_idx = new AStarNode(node.x + 1, node.y);
            AStarNode right = GetNeighbourNode(right_pos_idx, node);
            if (right != null)
            {
                neighbours.Add(right);
            }

            AStarNode left_pos_idx = new AStarNode(node.x - 1, node.y);
            AStarNode left = GetNeighbourNode(left_pos_idx, node);
            if (left != null)
            {
                neighbours.Add(left);
            }

            return neighbours;
        }

        /// <summary>
        /// Returns the cell at adjPos if it exists and is not an obstacle. An obstacle comes back
        /// only when it is the target and ignoreObstacleTarget is false, so a path may end on an
        /// obstacle but never pass through one.
        /// </summary>
        private AStarNode GetNeighbourNode(AStarNode adjPos, AStarNode currentNodePos)
        {
            AStarNode neighbour = null;

            AStarNode adjNode = GetNode(adjPos.x, adjPos.y);
            if (adjNode != null)
            {
                if (!adjNode.isObstacle)
                {
                    neighbour = adjNode;
                }
                else if(!ignoreObstacleTarget && target.Equals(adjNode))
                {
                    neighbour = adjNode;
                }
            }

            return neighbour;
        }

        private AStarNode GetNode(int x, int y)
        {
            if (x < 0 || y < 0)
            {
                return null;
            }
            if (x >= maxRow || y >= maxColumn)
            {
                return null;
            }
            // Rows are stored from the highest y downward. With maxRow 3 and maxColumn 2, (1,0) →
            // 1 + (2−1)×3 = 4 and (1,1) → 1 + 0×3 = 1.
            int idx = x + (maxColumn - (y + 1)) * maxRow;
            // Guards against a map array shorter than maxRow × maxColumn.
            if (idx < 0 || idx >= map.Length)
            {
                return null;
            }
            return map[idx];
        }

        /// <summary>
        /// Manhattan distance, which matches four-direction moves: (1,2) to (4,0) gives 3 + 2 = 5.
        /// </summary>
        private int GetDistance(AStarNode posA, AStarNode posB)
        {
            int dstX = Mathf.Abs(posA.x - posB.x);
            int dstY = Mathf.Abs(posA.y - posB.y);
            return dstX + dstY;
        }
    }
}
