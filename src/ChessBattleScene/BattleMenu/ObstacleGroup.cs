/*
 * Places one pooled obstacle on each cell listed by the battle data and keeps that list, so other
 * code can ask whether a position is blocked. Init needs the checkerboard's cell objects for those
 * positions. Until Init runs the list is empty, so no position reports an obstacle.
 */
using System.Collections.Generic;
using Common.Datacache;
using Common.Pool;
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// The obstacles of the battle, placed on the cells the battle data lists.
    /// </summary>
    public class ObstacleGroup : MonoBehaviour
    {
        public ObjectPool obstaclePool;

        private List<PositionData> obstaclePositionList = new List<PositionData>();

        public void Init()
        {
            obstaclePositionList = DataController.GetInstance().GetAllObstaclePositionList();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            for (int i = 0; i < obstaclePositionList.Count; i++)
            {
                GameObject obstacle = obstaclePool.GetObject();
                obstacle.transform.SetParent(transform, false);
                PositionTool.GetInstance().SetPositionA2B(obstacle, checkerboard.GetGridObject(obstaclePositionList[i].x, obstaclePositionList[i].y));
            }
        }

        public bool IsPositionHasObstacle(PositionData position)
        {
            // Positions match by x and y only, so any PositionData with the same coordinates
            // counts.
            return PositionTool.GetInstance().IsPositionInList(position, obstaclePositionList);
        }
    }
}
