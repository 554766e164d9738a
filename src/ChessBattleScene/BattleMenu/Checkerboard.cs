/*
 * Builds the battle board as pooled grid children of this transform, maps board coordinates to
 * those children by index, and scores the current position as blue's total minus red's. Init must
 * run once before GetGridObject, ResetAllGrid or CloseAllMark, because they depend on the child
 * order Init creates. The score pulls elves on the board and in each team's rest deck through
 * MainController's battle menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Pool;
using Common.Datacache;
using Base;

namespace ChessBattleScene.BattleMenu
{
    public class Checkerboard: MonoBehaviour {

        public ObjectPool gridPool;

        /// <summary>
        /// Adds rows from the top row index down to 0 and, within each row, columns from left to
        /// right, so the child order runs row by row from the top; with 5 columns, grid (0,top) is
        /// child 0 and (0,top-1) is child 5.
        /// </summary>
        public void Init() {
            for (int i = Config.MaxBattleBoardRowIndex; i >= 0; i--) {
                for (int j = 0; j < Config.BattleBoardColumn; j++) {
                    GameObject grid = this.gridPool.GetObject();
                    // Passing false keeps the grid's local layout values; SetAsLastSibling puts
                    // each grid after the previous ones even if the pooled object was already a
                    // child, so sibling order matches the loop.
                    grid.transform.SetParent(transform, false);
                    grid.transform.SetAsLastSibling();
                    grid.GetComponent<Grid>().Init(j, i);
                }
            }
        }

        public void ResetAllGrid() {

            // Walks every child, so every child of this transform must carry a Grid component.
            for (int i = 0; i < this.transform.childCount; i++) {
                GameObject grid = this.transform.GetChild(i).gameObject;
                grid.GetComponent<Grid>().Reset();
            }
        }

        public void CloseAllMark() {
            for (int i = 0; i < this.transform.childCount; i++) {
                GameObject grid = this.transform.GetChild(i).gameObject;
                grid.GetComponent<Grid>().CloseMark();
            }
        }

        /// <summary>
        /// Returns null for off-board coordinates. With 5 columns and top row index 4, (2,1) gives
        /// 2 + (4 - 1) * 5 = 17.
        /// </summary>
        public GameObject GetGridObject(int x, int y) {
            if (!this.IsValidGrid(x, y)) {
                return null;
            }
            int index = x + (Config.MaxBattleBoardRowIndex - y) * Config.BattleBoardColumn;
            return this.transform.GetChild(index).gameObject;
        }

        /// <summary>
        /// The y bound uses BattleBoardRow while the index math uses MaxBattleBoardRowIndex, so the
        /// row count must equal the top index plus one.
        /// </summary>
        public bool IsValidGrid(int x, int y) {
            if (x < 0 || x >= Config.BattleBoardColumn) {
                return false;
            }
            if (y < 0 || y >= Config.BattleBoardRow) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Positive results favour blue, negative favour red. In PvP a missing or dead king ends
        /// scoring at once with 999 or -999, and red's king is tested before blue's. Otherwise the
        /// scores start at 0.
        /// </summary>
        public int CalculateCurrentBattleScore() {
            int ourScore = 0;
            int enemyScore = 0;
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            RestDeckMenu ourDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            RestDeckMenu enemyDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);

            List<Elf> ourTeamElfList = elfGroup.GetAllBlueTeamElf();
            List<Elf> ourDeckRestElfList = ourDeckMenu.GetAllElfInDeck();
            List<Elf> enemyTeamElfList = elfGroup.GetAllRedTeamElf();
            List<Elf> enemyDeckRestElfList = enemyDeckMenu.GetAllElfInDeck();

            GameObject redKingObject = elfGroup.GetKingElf(Team.Red);
            GameObject blueKingObject = elfGroup.GetKingElf(Team.Blue);

            if (
                redKingObject == null &&
                DataController.GetInstance().IsAnyPvPMode()
            ) {
                // When both kings are missing, red's test comes first, so the result is 999.
                return 999;
            }

            if (
                blueKingObject == null &&
                DataController.GetInstance().IsAnyPvPMode()
             ) {
                return -999;
            }


            if (
                DataController.GetInstance().IsAnyPvPMode()
            ) {
                Elf redKingElf = redKingObject.GetComponent<Elf>();
                int redKingLife = redKingElf.GetCurrentLife();


                if (redKingLife <= 0) {
                    return 999;
                }


                Elf blueKingElf = blueKingObject.GetComponent<Elf>();
                int blueKingLife = blueKingElf.GetCurrentLife();

                if (blueKingLife <= 0) {
                    return -999;
                }

                // A king at 1, 2 or 3 life gives the opposing side 6, 3 or 1 points; any higher
                // life gives nothing. Red king at 1 and blue king at 3 score 6 - 1 = 5.
                if (redKingLife == 1) {
                    ourScore = 6;
                }

                if (redKingLife == 2) {
                    ourScore = 3;
                }

                if (redKingLife == 3) {
                    ourScore = 1;
                }

                if (blueKingLife == 1) {
                    enemyScore = 6;
                }

                if (blueKingLife == 2) {
                    enemyScore = 3;
                }

                if (blueKingLife == 3) {
                    enemyScore = 1;
                }

            }



            // Through round 10 only the king points count, which are 0 outside PvP. After that,
            // the life and attack of the living elves are added on top of them.
            if (
                DataController.GetInstance().GetCurrentRound() <= 10
            ) {
                return ourScore - enemyScore;
            }

            // Life and attack are read before the check, but elves with life 0 or below are
            // skipped; an elf at 4 life and 2 attack adds 6.
            for (int i = 0; i < ourTeamElfList.Count; i++) {
                int life = ourTeamElfList[i].GetCurrentLife();
                int attack = ourTeamElfList[i].GetCurrentAttack();
                if (
                    ourTeamElfList[i].GetCurrentLife() <= 0
                ) {
                    continue;
                }
                ourScore += life + attack;
            }

            // Elves still in the rest deck count the same as elves on the board.
            for (int i = 0; i < ourDeckRestElfList.Count; i++) {
                int life = ourDeckRestElfList[i].GetCurrentLife();
                int attack = ourDeckRestElfList[i].GetCurrentAttack();
                if (
                    ourDeckRestElfList[i].GetCurrentLife() <= 0
                ) {
                    continue;
                }
                ourScore += life + attack;
            }



            // The enemy's board and rest-deck elves are summed the same way into enemyScore.
            for (int i = 0; i < enemyTeamElfList.Count; i++) {
                int life = enemyTeamElfList[i].GetCurrentLife();
                int attack = enemyTeamElfList[i].GetCurrentAttack();
                if (
                    enemyTeamElfList[i].GetCurrentLife() <= 0
                ) {
                    continue;
                }
                enemyScore += life + attack;
            }

            for (int i = 0; i < enemyDeckRestElfList.Count; i++) {
                int life = enemyDeckRestElfList[i].GetCurrentLife();
                int attack = enemyDeckRestElfList[i].GetCurrentAttack();
                if (
                    enemyDeckRestElfList[i].GetCurrentLife() <= 0
                ) {
                    continue;
                }
                enemyScore += life + attack;
            }

            return ourScore - enemyScore;
        }

    }
}
