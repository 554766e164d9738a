/*
 * Works out the cells a team's elf may be sent back to, highlights them on the checkerboard and
 * tests whether a cell is among them. GetGoBackRange picks the team's band of rows. Each band
 * skips one fixed base cell and drops any cell that GetElfByPosition reports as occupied.
 * ShowGoBackRange and IsPositionInGoBackRange both rebuild the list on every call from the battle
 * menu's current elf layout.
 */
using Base;
using Common.Datacache;
using Common.Pool;
using System.Collections.Generic;
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    public class ElfGoBack : MonoBehaviour
    {

        /// <summary>
        /// Red gets its own band; every other Team value, not only Blue, falls through to the blue
        /// band.
        /// </summary>
        public List<PositionData> GetGoBackRange (Team team)
        {
            if (team == Team.Red)
            {
                return GetRedTeamGoBackRange();
            }
            else
            {
                return GetBlueTeamGoBackRange();
            }
        }

        /// <summary>
        /// Scans rows 0 and 1 across all columns, column by column. On a 5-column empty board this
        /// gives 4 cells in row 0, because the middle column is skipped, plus 5 cells in row 1, so
        /// 9 in all.
        /// </summary>
        public List<PositionData> GetBlueTeamGoBackRange()
        {
            List<PositionData> positionRangeList = new List<PositionData>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();


            for (int x = 0; x < Config.BattleBoardColumn; x ++)
            {
                for(int y = 0; y <= 1; y++)
                {
                    //处理在3行时，中间的位置（中间位置为剑圣基地）
                    if (x == Config.MiddleBattleBoardColumnIndex && y == 0)
                    {
                        continue;
                    }

                    PositionData positionItem = new PositionData(x, y);

                    GameObject elfOnPosition = elfGroup.GetElfByPosition(positionItem.x, positionItem.y);
                    if (elfOnPosition == null)
                    {
                        positionRangeList.Add(positionItem);
                    }
                   
                }
            }
            return positionRangeList;
        }
        public List<PositionData> GetRedTeamGoBackRange()
        {
            List<PositionData> positionRangeList = new List<PositionData>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            for (int x = 0; x < Config.BattleBoardColumn; x ++)
            {
                // The red band runs from row 5 up to the last row, so its size depends on
                // Config.BattleBoardRow. Its skipped base cell is in the top row rather than row
                // 0.
                for (int y = 5; y < Config.BattleBoardRow; y++)
                {
                    //处理在3行时，中间的位置（中间位置为剑圣基地）
                    if (x == Config.MiddleBattleBoardColumnIndex && y == Config.MaxBattleBoardRowIndex)
                    {
                        continue;
                    }

                    PositionData positionItem = new PositionData(x, y);

                    GameObject elfOnPosition = elfGroup.GetElfByPosition(positionItem.x, positionItem.y);
                    if (elfOnPosition == null)
                    {
                        positionRangeList.Add(positionItem);
                    }
                }
            }
            return positionRangeList;

        }

        public void ShowGoBackRange(Team team)
        {
            Checkerboard checkerboardController = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
            List<PositionData>positionList =  GetGoBackRange(team);
            for (int i = 0; i < positionList.Count; i ++)
            {
                GameObject grid = checkerboardController.GetGridObject(positionList[i].x, positionList[i].y);
                // Cells with no grid object are skipped. This only turns cells green and leaves
                // other cells' colours as they were.
                if (grid == null)
                {
                    continue;
                }
                grid.GetComponent<Grid>().SetLightGreen();
            }

        }

        public bool IsPositionInGoBackRange(Team team, int x, int y)
        {
            // The range is rebuilt here, so a cell counts only if it is empty at call time; a cell
            // held by any elf, including the one being moved, is excluded.
            List<PositionData> positionList= GetGoBackRange(team);

            for (int i = 0; i < positionList.Count; i ++)
            {
                if(positionList[i].x == x && positionList[i].y == y)
                {
                    return true;
                }
            }
            return false;
        }

       
    }
}
