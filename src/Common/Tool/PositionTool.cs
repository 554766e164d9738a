using System.Collections.Generic;
using Base;
using Common.Datacache;
using UnityEngine;

namespace Common.Tool
{
    /// <summary>
    /// Board position helpers shared by the battle pieces, skills and the computer player.
    /// </summary>
    public class PositionTool
    {
        private static PositionTool instance;

        public static PositionTool GetInstance()
        {
            if (instance == null)
            {
                instance = new PositionTool();
            }
            return instance;
        }

        /// <summary>
        /// True when the list holds a position with the same x and y.
        /// </summary>
        public bool IsPositionInList(PositionData position, List<PositionData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].x == position.x && list[i].y == position.y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a onto b's world position.
        /// </summary>
        public void SetPositionA2B(GameObject a, GameObject b)
        {
            a.transform.position = b.transform.position;
        }

        /// <summary>
        /// The z angle in degrees that turns an effect's +x axis from one board cell toward
        /// another (y points up the board).
        /// </summary>
        public float GetFaceToRotationAngle(PositionData from, PositionData to)
        {
            return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// A line-up's starting cell: the king stands on its team's base, (2, 0) for Blue and
        /// (2, 6) for Red; other pieces start on the bench, off the board.
        /// </summary>
        public PositionData GetBattleElfStartPosition(Team team, int index, bool isKing)
        {
            if (!isKing)
            {
                return new PositionData(-1, -1);
            }
            if (team == Team.Red)
            {
                return new PositionData(Config.MiddleBattleBoardColumnIndex, Config.MaxBattleBoardRowIndex);
            }
            return new PositionData(Config.MiddleBattleBoardColumnIndex, 0);
        }
    }
}
