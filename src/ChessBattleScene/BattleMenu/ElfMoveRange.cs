/*
 * Works out where a piece may step or jump on the checkerboard and highlights those squares. Blue
 * pieces advance toward higher y and red toward lower y, each checking the straight, left-diagonal
 * and right-diagonal square one step ahead plus the square two steps beyond it.
 * CalculateRangeToCache refills three shared cache lists, and the range getters and highlight
 * methods call it before reading them, so results match the board at that moment. A blue piece
 * outside PvP moves or jumps only when DataController allows it, while red pieces and PvP play
 * skip that check. GetDangerousArea applies the same geometry from an opposing piece to find
 * squares where a moving piece could be jumped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ChessBattleScene.BattleMenu
{
    public class ElfMoveRange : MonoBehaviour
    {
        /// <summary>
        /// These hold the results of the last CalculateRangeToCache call and are replaced with new
        /// lists on each call. The movable list holds empty or enemy-free forward squares, and the
        /// jumpable list holds landing squares behind an enemy.
        /// </summary>
        private List<Common.Datacache.PositionData> cachedMovableRange;
        private List<Common.Datacache.PositionData> cachedPunchRange;
        private List<Common.Datacache.PositionData> cachedJumpableRange;

        /// <summary>
        /// Returns the squares the piece can act on now: landing squares if any jump exists,
        /// otherwise step squares. Entries go through Clone rather than handing out the cached
        /// objects.
        /// </summary>
        public List<Common.Datacache.PositionData> GetOperateRange(Elf elf)
        {
            CalculateRangeToCache(elf);

            List<Common.Datacache.PositionData> rangeList = new List<Common.Datacache.PositionData>();

            if (elf.GetTeam() != Common.Datacache.Team.Blue || DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsAllowPlayerJump())
            {
                for (int i = 0; i < cachedJumpableRange.Count; i++)
                {
                    rangeList.Add((Common.Datacache.PositionData)cachedJumpableRange[i].Clone());
                }
            }

            // Precedence is decided from the cache, not from rangeList. For example, a blue piece
            // outside PvP with jumping disallowed, moving allowed and one capture available gets
            // an empty list here.
            if (cachedJumpableRange.Count > 0)
            {
                return rangeList;
            }

            if (elf.GetTeam() != Common.Datacache.Team.Blue || DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsAllowPlayerMove())
            {
                for (int i = 0; i < cachedMovableRange.Count; i++)
                {
                    rangeList.Add((Common.Datacache.PositionData)cachedMovableRange[i].Clone());
                }
            }

            return rangeList;
        }

        /// <summary>
        /// Returns step squares only, whether or not a jump is available. When a blue piece outside
        /// PvP may not move, an empty list comes back without computing anything.
        /// </summary>
        public List<Common.Datacache.PositionData> GetMoveRange(Elf elf)
        {
            if (elf.GetTeam() == Common.Datacache.Team.Blue && !DataController.GetInstance().IsAnyPvPMode() && !DataController.GetInstance().IsAllowPlayerMove())
            {
                return new List<Common.Datacache.PositionData>();
            }

            CalculateRangeToCache(elf);

            List<Common.Datacache.PositionData> rangeList = new List<Common.Datacache.PositionData>();
            for (int i = 0; i < cachedMovableRange.Count; i++)
            {
                rangeList.Add((Common.Datacache.PositionData)cachedMovableRange[i].Clone());
            }

            return rangeList;
        }

        public List<Common.Datacache.PositionData> GetPunchRange(Elf elf)
        {
            return new List<Common.Datacache.PositionData>();
        }

        /// <summary>
        /// Returns landing squares only, under the jump permission, with the same early empty
        /// return as GetMoveRange.
        /// </summary>
        public List<Common.Datacache.PositionData> GetJumpRange(Elf elf)
        {
            if (elf.GetTeam() == Common.Datacache.Team.Blue && !DataController.GetInstance().IsAnyPvPMode() && !DataController.GetInstance().IsAllowPlayerJump())
            {
                return new List<Common.Datacache.PositionData>();
            }

            CalculateRangeToCache(elf);

            List<Common.Datacache.PositionData> rangeList = new List<Common.Datacache.PositionData>();

            for (int i = 0; i < cachedJumpableRange.Count; i++)
            {
                rangeList.Add((Common.Datacache.PositionData)cachedJumpableRange[i].Clone());
            }

            return rangeList;
        }

        /// <summary>
        /// Paints step squares deep blue and landing squares deep red. Unlike GetOperateRange, it
        /// shows both kinds together, each gated by its own permission. Every cached square already
        /// passed IsValidGrid, so GetGridObject is only asked for on-board squares.
        /// </summary>
        public void ShowOperateRange(Elf elf)
        {
            CalculateRangeToCache(elf);

            var team = elf.GetTeam();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();

            if (elf.GetTeam() != Common.Datacache.Team.Blue || DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsAllowPlayerMove())
            {
                for (int i = 0; i < cachedMovableRange.Count; i++)
                {
                    Grid grid = checkerboard.GetGridObject(cachedMovableRange[i].x, cachedMovableRange[i].y).GetComponent<Grid>();
                    grid.SetDeepBlue();
                }
            }

            if (elf.GetTeam() != Common.Datacache.Team.Blue || DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsAllowPlayerJump())
            {
                for (int i = 0; i < cachedJumpableRange.Count; i++)
                {
                    Grid grid = checkerboard.GetGridObject(cachedJumpableRange[i].x, cachedJumpableRange[i].y).GetComponent<Grid>();
                    grid.SetDeepRed();
                }
            }
        }

        /// <summary>
        /// Highlights landing squares only. The cache is recomputed inside the permission check, so
        /// when the check fails both the board and the cache are left as they were.
        /// </summary>
        public void ShowJumpRange(Elf elf)
        {
            if (elf.GetTeam() != Common.Datacache.Team.Blue || DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsAllowPlayerJump())
            {
                CalculateRangeToCache(elf);

                var team = elf.GetTeam();
                Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();

                for (int i = 0; i < cachedJumpableRange.Count; i++)
                {
                    Grid grid = checkerboard.GetGridObject(cachedJumpableRange[i].x, cachedJumpableRange[i].y).GetComponent<Grid>();
                    grid.SetDeepRed();
                }
            }
        }

        /// <summary>
        /// Lists squares next to riskElf, in its forward directions, where moveElf would be open to
        /// being jumped by riskElf. The square must be empty, and the one behind it must be empty
        /// or hold moveElf itself. For example, with a red riskElf at (4,5), the straight check
        /// uses (4,4) and (4,3); if (4,4) is empty and moveElf sits on (4,3), then (4,4) is
        /// returned. The teams of moveElf are not checked here.
        /// </summary>
        public List<Common.Datacache.PositionData> GetDangerousArea(Elf moveElf,Elf riskElf)
        {
            List<Common.Datacache.PositionData> riskAreaList = new List<Common.Datacache.PositionData>();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            var riskElfTeam = riskElf.GetTeam();
            var riskElfPos = riskElf.GetPosition();

            // Directions follow riskElf's team, mirroring CalculateRangeToCache: blue looks toward
            // +y and red toward -y, and a piece on neither team gets an empty list.
            if (riskElfTeam == Common.Datacache.Team.Blue)
            {
                List<Common.Datacache.PositionData> dirPos = GetTopPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirPos[0], dirPos[1], moveElf))
                {
                    riskAreaList.Add(dirPos[0]);
                }

                List<Common.Datacache.PositionData> dirLeftPos = GetTopLeftPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirLeftPos[0], dirLeftPos[1], moveElf))
                {
                    riskAreaList.Add(dirLeftPos[0]);
                }

                List<Common.Datacache.PositionData> dirRightPos = GetTopRightPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirRightPos[0], dirRightPos[1], moveElf))
                {
                    riskAreaList.Add(dirRightPos[0]);
                }
            }

            if (riskElfTeam == Common.Datacache.Team.Red)
            {
                List<Common.Datacache.PositionData> dirPos = GetBottomPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirPos[0], dirPos[1], moveElf))
                {
                    riskAreaList.Add(dirPos[0]);
                }

                List<Common.Datacache.PositionData> dirLeftPos = GetBottomLeftPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirLeftPos[0], dirLeftPos[1], moveElf))
                {
                    riskAreaList.Add(dirLeftPos[0]);
                }

                List<Common.Datacache.PositionData> dirRightPos = GetBottomRightPosition(riskElfPos);
                if (CheckIsDangerousPosition(dirRightPos[0], dirRightPos[1], moveElf))
                {
                    riskAreaList.Add(dirRightPos[0]);
                }
            }

            return riskAreaList;
        }

        /// <summary>
        /// Returns true only when riskPos is on the board and empty, and nextRiskPos is on the
        /// board and either empty or holding moveElf's own GameObject. An off-board or occupied
        /// riskPos, or an off-board landing square, gives false.
        /// </summary>
        private bool CheckIsDangerousPosition(Common.Datacache.PositionData riskPos, Common.Datacache.PositionData nextRiskPos, Elf moveElf)
        {
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // dir isValid jump is blank
            if (checkerboard.IsValidGrid(riskPos.x, riskPos.y))
            {
                var riskdirElf = elfGroup.GetElfByPosition(riskPos.x, riskPos.y);

                if (riskdirElf != null)
                {
                    return false;
                }

                // nextDir isValid jump is blank
                if (checkerboard.IsValidGrid(nextRiskPos.x, nextRiskPos.y))
                {
                    var nextDirElf = elfGroup.GetElfByPosition(nextRiskPos.x, nextRiskPos.y);
                    // The moving piece's own square counts as free, because it would leave that
                    // square to step onto riskPos.
                    if (nextDirElf != null && nextDirElf != moveElf.gameObject)
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resetting comes first, so a knocked-out piece or one without a position leaves empty
        /// caches instead of results from an earlier piece.
        /// </summary>
        private void CalculateRangeToCache(Elf elf)
        {
            ResetCached();

            if (elf.GetIsKnockOut())
            {
                return;
            }

            var pos = elf.GetPosition();
            if (pos == null)
            {
                return;
            }

            var team = elf.GetTeam();

            // Both teams' positions are gathered once per call and passed down, so every direction
            // check compares against the same snapshot.
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            List<Common.Datacache.PositionData> allAlliancePosition = new List<Common.Datacache.PositionData>();
            if (team == Common.Datacache.Team.Blue)
            {
                allAlliancePosition = elfGroup.GetAllBlueTeamElfPosition();
            }
            else
            {
                allAlliancePosition = elfGroup.GetAllRedTeamElfPosition();
            }

            List<Common.Datacache.PositionData> allEnemyPosition = new List<Common.Datacache.PositionData>();
            if (team == Common.Datacache.Team.Blue)
            {
                allEnemyPosition = elfGroup.GetAllRedTeamElfPosition();
            }
            else
            {
                allEnemyPosition = elfGroup.GetAllBlueTeamElfPosition();
            }

            // Directions are checked left, right, then straight, which fixes the order of entries
            // in both caches and so in every returned list.
            if (team == Common.Datacache.Team.Blue)
            {
                List<Common.Datacache.PositionData> dirLeftPos = GetTopLeftPosition(pos);
                CheckAndSavePostionToCache(dirLeftPos[0], dirLeftPos[1], allAlliancePosition, allEnemyPosition);

                List<Common.Datacache.PositionData> dirRightPos = GetTopRightPosition(pos);
                CheckAndSavePostionToCache(dirRightPos[0], dirRightPos[1], allAlliancePosition, allEnemyPosition);

                List<Common.Datacache.PositionData> dirPos = GetTopPosition(pos);
                CheckAndSavePostionToCache(dirPos[0], dirPos[1], allAlliancePosition, allEnemyPosition);
            }

            if (team == Common.Datacache.Team.Red)
            {
                List<Common.Datacache.PositionData> dirLeftPos = GetBottomLeftPosition(pos);
                CheckAndSavePostionToCache(dirLeftPos[0], dirLeftPos[1], allAlliancePosition, allEnemyPosition);

                List<Common.Datacache.PositionData> dirRightPos = GetBottomRightPosition(pos);
                CheckAndSavePostionToCache(dirRightPos[0], dirRightPos[1], allAlliancePosition, allEnemyPosition);

                List<Common.Datacache.PositionData> dirPos = GetBottomPosition(pos);
                CheckAndSavePostionToCache(dirPos[0], dirPos[1], allAlliancePosition, allEnemyPosition);
            }
        }

        /// <summary>
        /// Classifies one direction. An enemy on target makes next a landing square if next is on
        /// the board and empty of both teams; otherwise target is a step square if it is on the
        /// board and not friendly. For example, with blue at (3,3), an enemy on (4,4) and (5,5)
        /// empty, (5,5) becomes jumpable; if (5,5) were occupied, nothing is added for that
        /// direction.
        /// </summary>
        private void CheckAndSavePostionToCache(
            Common.Datacache.PositionData target, 
            Common.Datacache.PositionData next, 
            List<Common.Datacache.PositionData> allAlliancePosition, 
            List<Common.Datacache.PositionData> allEnemyPosition)
        {
            Common.Tool.PositionTool posToolInstance = Common.Tool.PositionTool.GetInstance();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();

            bool isTargetValid = checkerboard.IsValidGrid(target.x, target.y);
            bool isTargetAlliance = posToolInstance.IsPositionInList(target, allAlliancePosition);
            bool isTargetEnemy = posToolInstance.IsPositionInList(target, allEnemyPosition);

            bool isNextValid = checkerboard.IsValidGrid(next.x, next.y);
            bool isNextAlliance = posToolInstance.IsPositionInList(next, allAlliancePosition);
            bool isNextEnemy = posToolInstance.IsPositionInList(next, allEnemyPosition);

            // An enemy on target also rules out stepping there, even when its landing square is
            // blocked, because the else-if is then skipped.
            if (isTargetValid && isTargetEnemy)
            {
                if (isNextValid && (!isNextAlliance) && (!isNextEnemy))
                {
                    cachedJumpableRange.Add(next);
                }
            }
            else if (isTargetValid && (!isTargetAlliance))
            {
                cachedMovableRange.Add(target);
            }
        }

        private void ResetCached()
        {
            cachedMovableRange = new List<Common.Datacache.PositionData>();
            cachedPunchRange = new List<Common.Datacache.PositionData>();
            cachedJumpableRange = new List<Common.Datacache.PositionData>();
        }

        /// <summary>
        /// Each direction helper returns a two-element list where [0] is the square one step away
        /// and [1] is two steps along the same line, and callers index it that way. Nothing is
        /// bounds-checked here, so coordinates may fall off the board, and callers filter them with
        /// IsValidGrid. For example, (3,3) gives (3,4) then (3,5).
        /// </summary>
        public List<Common.Datacache.PositionData> GetTopPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x, elfPos.y + 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x, elfPos.y + 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }

        /// <summary>
        /// This direction goes toward lower x and higher y: (3,3) gives (2,4) then (1,5).
        /// </summary>
        public List<Common.Datacache.PositionData> GetTopLeftPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x - 1, elfPos.y + 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x - 2, elfPos.y + 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }

        /// <summary>
        /// This direction goes toward higher x and higher y: (3,3) gives (4,4) then (5,5).
        /// </summary>
        public List<Common.Datacache.PositionData> GetTopRightPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x + 1, elfPos.y + 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x + 2, elfPos.y + 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }

        /// <summary>
        /// This mirrors GetTopPosition for red's direction: (3,3) gives (3,2) then (3,1).
        /// </summary>
        public List<Common.Datacache.PositionData> GetBottomPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x, elfPos.y - 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x, elfPos.y - 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }

        /// <summary>
        /// This direction goes toward lower x and lower y: (3,3) gives (2,2) then (1,1).
        /// </summary>
        public List<Common.Datacache.PositionData> GetBottomLeftPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x - 1, elfPos.y - 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x - 2, elfPos.y - 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }

        /// <summary>
        /// This direction goes toward higher x and lower y: (3,3) gives (4,2) then (5,1).
        /// </summary>
        public List<Common.Datacache.PositionData> GetBottomRightPosition(Common.Datacache.PositionData elfPos)
        {
            List<Common.Datacache.PositionData> posList = new List<Common.Datacache.PositionData>();

            Common.Datacache.PositionData target = new Common.Datacache.PositionData(elfPos.x + 1, elfPos.y - 1);
            Common.Datacache.PositionData next = new Common.Datacache.PositionData(elfPos.x + 2, elfPos.y - 2);

            posList.Add(target);
            posList.Add(next);

            return posList;
        }
    }


}
