/*
 * Chooses and plays one turn for a computer-controlled team on the battle board. RunAI, directly
 * or through RunAIWithRandomDelay, tries its options in a fixed order: the best-scoring jump over
 * an enemy, then moving an elf that could be jumped to a safe square, then placing an elf from the
 * rest deck on the board, then a general move. If none of these is possible it ends the round.
 * Each chosen action starts as a coroutine on MainController and RunAI returns at once, so a call
 * launches at most one action. The helper methods compute jump landings, threatened squares and
 * move scores from board state read through MainController's battleMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Base;
using Common.Datacache;
using Common.Tool;
using Common.Elf_Chess;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// Its only state is the two lists that RunAI fills. Every board query goes through
    /// MainController.GetInstance().battleMenu, so the AI needs that battle menu to exist when it
    /// runs.
    /// </summary>
    public class AIController
    {
        /// <summary>
        /// Each RunAI call sets these to the acting team's elves and the opponent's elves. They
        /// keep the last call's lists until the next call.
        /// </summary>
        private List<Elf> allianceList;
        private List<Elf> enemyList;

        public AIController()
        {

        }

        /// <summary>
        /// Waits a random real-time span between 1 and delay seconds, then calls RunAI.
        /// WaitForSecondsRealtime ignores Time.timeScale. This must be started as a coroutine,
        /// because calling the iterator method without iterating it does nothing.
        /// </summary>
        public IEnumerator RunAIWithRandomDelay(Team team, bool isSimple, float delay)
        {
            yield return new WaitForSecondsRealtime(Random.Range(1.0f, delay));

            RunAI(team, isSimple);
        }

        /// <summary>
        /// isSimple makes the AI weaker in three ways: it skips touchdown blocking, it uses a
        /// looser rule for placing rest-deck elves, and in the final move it ranks strong elves
        /// first instead of weak ones.
        /// </summary>
        public void RunAI(Team team, bool isSimple)
        {
            if(isSimple)
            {
                Debug.Log("run simple AI");
            }
            else
            {
                Debug.Log("run normal AI");
            }
            
            PositionTool posTool = PositionTool.GetInstance();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            
            PositionData kingPosition;
            List<PositionData> alliancePositionList;
            List<PositionData> enemyPositionList;
            RestDeckMenu restDeckMenu;
            // Everything after this works on these team-relative lists. The rest of the method is
            // the same for both colours except where the row direction differs.
            if(team == Team.Blue)
            {
                kingPosition = elfGroup.GetBlueKingPosition();
                allianceList = elfGroup.GetAllBlueTeamElf();
                enemyList = elfGroup.GetAllRedTeamElf();
                alliancePositionList = elfGroup.GetAllBlueTeamElfPosition();
                enemyPositionList = elfGroup.GetAllRedTeamElfPosition();
                // The team's deck menu supplies the elves that are not on the board, which the
                // placement step below uses.
                restDeckMenu = MainController.GetInstance().battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>();
            }
            else
            {
                kingPosition = elfGroup.GetRedKingPosition();
                allianceList = elfGroup.GetAllRedTeamElf();
                enemyList = elfGroup.GetAllBlueTeamElf();
                alliancePositionList = elfGroup.GetAllRedTeamElfPosition();
                enemyPositionList = elfGroup.GetAllBlueTeamElfPosition();
                restDeckMenu = MainController.GetInstance().battleMenu.redDeckMenu.GetComponent<RestDeckMenu>();
            }

            //jump step
            int jumpIndex = -1;
            PositionData jumpPosition = new PositionData(-1, -1);
            // Each ally's jump landings are collected first, so index i in jumpRangeList matches
            // index i in allianceList.
            List<List<PositionData>> jumpRangeList = new List<List<PositionData>>();
            for (int i = 0; i < allianceList.Count; i++)
            {
                jumpRangeList.Add(allianceList[i].GetJumpRange());
            }
            // jumpStep starts with value 0, so only a landing that scores above 0 can be chosen.
            // On a tie the first landing found is kept, and jumpIndex stays -1 when no jump
            // scores.
            JumpStep jumpStep = new JumpStep();
            for(int i=0; i<jumpRangeList.Count; i++)
            {
                if(jumpRangeList[i].Count == 0)
                {
                    continue;
                }
                for(int index = 0; index < jumpRangeList[i].Count; index ++)
                {
                    // alliancePositionList[i] is read with the same index as allianceList[i], so both
                    // lists must have the same order and length.
                    JumpStep step = CalculateJumpScore(allianceList[i], alliancePositionList[i], jumpRangeList[i][index], enemyList, alliancePositionList, enemyPositionList);
                    if(step.value > jumpStep.value)
                    {
                        jumpIndex = i;
                        jumpStep.list = step.list;
                        jumpStep.value = step.value;
                    }
                }
            }
            if(jumpIndex != -1)
            {
                Debug.Log("jump value " + jumpStep.value);
                for (int step = 0; step < jumpStep.list.Count; step++)
                {
                    Debug.Log("jump step " + step + ", x:" + jumpStep.list[step].x + ", y:" + jumpStep.list[step].y);
                }
                // Only the elf and its best step are passed on. The coroutine runs after RunAI
                // returns, so a jump ends this turn's decision.
                MainController.GetInstance().StartCoroutine(JumpAction(allianceList[jumpIndex], jumpStep));
                return;
            }

            //search danger area
            ElfMoveRange elfMoveRange = MainController.GetInstance().battleMenu.elfMoveRange;
            List<Elf> risksElf = new List<Elf>();
            for(int i=0; i<allianceList.Count; i++)
            {
                // Knocked-out elves and elves with no life are never counted as at risk.
                if (allianceList[i].GetIsKnockOut() || allianceList[i].GetCurrentLife() <= 0)
                {
                    continue;
                }
                PositionData pos = allianceList[i].GetPosition();
                // Only the first square of each direction list is read, so each Get...Position
                // call is expected to return at least one entry.
                PositionData top = elfMoveRange.GetTopPosition(pos)[0];
                PositionData bottom = elfMoveRange.GetBottomPosition(pos)[0];
                PositionData topLeft = elfMoveRange.GetTopLeftPosition(pos)[0];
                PositionData bottomRight = elfMoveRange.GetBottomRightPosition(pos)[0];
                PositionData topRight = elfMoveRange.GetTopRightPosition(pos)[0];
                PositionData bottomLeft = elfMoveRange.GetBottomLeftPosition(pos)[0];
                // Each test pairs opposite neighbours. An enemy on the first square with an empty,
                // valid second square marks the elf as at risk. Red treats the bottom-side squares
                // as the enemy side, and Blue treats the top-side squares that way.
                if(team == Team.Red)
                {
                    if(CheckElfWillBeAttackByPosition(allianceList[i], bottom, top) 
                    || CheckElfWillBeAttackByPosition(allianceList[i], bottomRight, topLeft) 
                    || CheckElfWillBeAttackByPosition(allianceList[i], bottomLeft, topRight))
                    {
                        risksElf.Add(allianceList[i]);
                    }
                }
                else
                {
                    if (CheckElfWillBeAttackByPosition(allianceList[i], top, bottom)
                    || CheckElfWillBeAttackByPosition(allianceList[i], topLeft, bottomRight)
                    || CheckElfWillBeAttackByPosition(allianceList[i], topRight, bottomLeft))
                    {
                        risksElf.Add(allianceList[i]);
                    }
                }
            }
            if (risksElf.Count > 0)
            {
                // Only safe squares are tried here (moveToRisk false), and stronger elves are
                // preferred (weakElfMoveFirst false). If no at-risk elf has a safe move, the turn
                // falls through to the later steps.
                bool moveRiskElf = CalculateAndLaunchMoveActionFromList(risksElf, enemyList, team, false, false);
                if (moveRiskElf)
                {
                    return;
                }
            }

            List<Elf> restElfList = restDeckMenu.GetAllElfInDeck();
            List<PositionData> touchDownPositions = new List<PositionData>();
            // Touchdown detection is only done by the non-simple AI. It looks for enemy pieces in
            // columns 0 or 4, on row 3 or the row next to it, that have no piece from
            // alliancePositionList further along the same column.
            if(!isSimple && restElfList.Count > 0)
            {
                // touchDownY1 is 3 for both teams. touchDownY2 is the neighbouring row on the
                // approach side: 2 for Red, 4 for Blue.
                int touchDownY1 = 3;
                int touchDownY2 = 2;
                if(team == Team.Red)
                {
                    touchDownY1 = 3;
                    touchDownY2 = 2;
                }
                else
                {
                    touchDownY1 = 3;
                    touchDownY2 = 4;
                }
                int touchDownX1 = 0;
                int touchDownX2 = Config.MaxBattleBoardColumnIndex;
                for(int i=0; i<enemyPositionList.Count; i++)
                {
                    if(enemyPositionList[i].y == touchDownY1 || enemyPositionList[i].y == touchDownY2)
                    {
                        if(enemyPositionList[i].x == touchDownX1 || enemyPositionList[i].x == touchDownX2)
                        {
                            bool touchDownInChessboard = false;
                            int enemyX = enemyPositionList[i].x;
                            int enemyY = enemyPositionList[i].y;
                            // An ally in the same column beyond the enemy (higher y for Red, lower
                            // y for Blue) counts as already covering that column, so no touchdown
                            // square is recorded for it.
                            for(int j=0; j<alliancePositionList.Count; j++)
                            {
                                int elfX = alliancePositionList[j].x;
                                int elfY = alliancePositionList[j].y;
                                if(team == Team.Red)
                                {
                                    if(elfX == enemyX && elfY > enemyY)
                                    {
                                        touchDownInChessboard = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (elfX == enemyX && elfY < enemyY)
                                    {
                                        touchDownInChessboard = true;
                                        break;
                                    }
                                }
                            }
                            if(!touchDownInChessboard)
                            {
                                PositionData pos1 = new PositionData();
                                PositionData pos2 = new PositionData();
                                pos1.x = enemyX;
                                pos2.x = enemyX;
                                if (team == Team.Red)
                                {
                                    // For Red, the squares to cover are the rows before its goal,
                                    // 5 and 6. Blue uses rows 1 and 0.
                                    pos1.y = 5;
                                    pos2.y = Config.MaxBattleBoardRowIndex;
                                }
                                else
                                {
                                    pos1.y = 1;
                                    pos2.y = 0;
                                }
                                // The farther square pos1 is added only when the enemy is on row
                                // 3. For example, for Red an uncovered enemy at (0,3) adds (0,5)
                                // and (0, max row), while one at (0,2) adds only (0, max row).
                                // IsPositionInList prevents duplicates when two enemies share a
                                // column.
                                if(enemyY == touchDownY1)
                                {
                                    if(!posTool.IsPositionInList(pos1, touchDownPositions))
                                    {
                                        touchDownPositions.Add(pos1);
                                    }
                                }
                                if(!posTool.IsPositionInList(pos2, touchDownPositions))
                                {
                                    touchDownPositions.Add(pos2);
                                }
                            }
                        }
                    }
                }
            }

            //revetre elf
            if ( (isSimple && restElfList.Count > 0) ||
                    (!isSimple && restElfList.Count > 2) || 
                    (!isSimple && allianceList.Count < 5 && restElfList.Count > 0) ||
                    (!isSimple && touchDownPositions.Count > 0 && restElfList.Count > 0))
            {
                // This step runs when the simple AI has any rest elf. The non-simple AI runs it
                // when it has more than two rest elves, fewer than five allies on the board, or a
                // touchdown square to block while at least one rest elf remains.
                ElfGoBack elfGoBack = MainController.GetInstance().battleMenu.elfGoBack;
                List<PositionData> goBackRange = elfGoBack.GetGoBackRange(team);
                // With no placement squares the whole step is skipped and the turn goes on to the
                // general move.
                if (goBackRange.Count > 0)
                {
                    PositionData pos = goBackRange[0];
                    int revertIndex = -1;
                    int revertValue = -99999;
                    // Picks the rest elf with the lowest life + 3 * attack by maximising the
                    // negated value. For example, life 5 with attack 2 gives -11 and life 3 with
                    // attack 1 gives -6, so the second elf is placed. On a tie the earlier elf is
                    // kept.
                    for(int i=0; i<restElfList.Count; i++)
                    {
                        int currentLife = restElfList[i].GetCurrentLife();
                        int attack = restElfList[i].GetAttribute(Attribute.Attack, true);
                        int elfValue = -(currentLife + 3 * attack);
                        if(elfValue > revertValue)
                        {
                            revertValue = elfValue;
                            revertIndex = i;
                        }
                    }
                    if(revertIndex != -1)
                    {
                        Elf revertElf = restElfList[revertIndex];
                        int deckIndex = restDeckMenu.GetDeckIndexByElf(revertElf);
                        GameObject deck = restDeckMenu.GetDeckByIndex(deckIndex);
                        // If no deck object is found for that elf, nothing is placed and the turn
                        // continues to the general move.
                        if (deck != null)
                        {
                            // Placement squares are split by whether the chosen elf would stand
                            // inside any enemy's dangerous area there.
                            List<PositionData> dangerousArea = CalculateDangerousArea(enemyList, revertElf);
                            List<PositionData> safeRange = new List<PositionData>();
                            List<PositionData> riskRange = new List<PositionData>();
                            for (int i = 0; i < goBackRange.Count; i++)
                            {
                                if (posTool.IsPositionInList(goBackRange[i], dangerousArea))
                                {
                                    riskRange.Add(goBackRange[i]);
                                }
                                else
                                {
                                    safeRange.Add(goBackRange[i]);
                                }
                            }
                            RestDeck revertDeck = deck.GetComponent<RestDeck>();
                            // The non-simple AI first looks for a safe placement square that is
                            // also a touchdown square, and uses the first match in goBackRange
                            // order.
                            if (!isSimple)
                            {
                                for (int i = 0; i < safeRange.Count; i++)
                                {
                                    if (posTool.IsPositionInList(safeRange[i], touchDownPositions))
                                    {
                                        Debug.Log("AI: block touchdown first");
                                        revertDeck.PopElf(safeRange[i].x, safeRange[i].y);
                                        return;
                                    }
                                }
                            }
                            // Otherwise it takes a random safe square, and only when there is none
                            // a random risky one. Random.Range with int arguments excludes the
                            // upper bound, so the index stays in range.
                            int randomPosIndex = 0;
                            if (safeRange.Count != 0)
                            {
                                randomPosIndex = Random.Range(0, safeRange.Count);
                                revertDeck.PopElf(safeRange[randomPosIndex].x, safeRange[randomPosIndex].y);
                                return;
                            }
                            if (riskRange.Count != 0)
                            {
                                randomPosIndex = Random.Range(0, riskRange.Count);
                                revertDeck.PopElf(riskRange[randomPosIndex].x, riskRange[randomPosIndex].y);
                                return;
                            }

                        }
                    }
                }
            }
           
            // Last resort: any elf may move, even into danger. The simple AI ranks strong elves
            // first, and the non-simple AI ranks weak ones first.
            bool moveSuccess = false;
            if (isSimple)
            {
                moveSuccess = CalculateAndLaunchMoveActionFromList(allianceList, enemyList, team, true, false);
            }
            else
            {
                moveSuccess = CalculateAndLaunchMoveActionFromList(allianceList, enemyList, team, true, true);
            }
            if (moveSuccess)
            {
                return;
            }
            // No jump, placement or move was possible, so the turn passes without an action.
            MainController.GetInstance().roundMenu.NextRound();
        }

        /// <summary>
        /// Plays a move in stages: clear the board highlights, select the elf and show its range,
        /// preview the move, then clear again and perform the move, yielding on
        /// MainController.Wait(0.5f) between stages. CalculateAndLaunchMoveActionFromList starts
        /// this coroutine with a square taken from the elf's GetMoveRange.
        /// </summary>
        public IEnumerator MoveAction(Elf elf, PositionData position)
        {
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            elf.SetSelect();
            elf.ShowOperateRange();
            yield return MainController.GetInstance().Wait(0.5f);
            elf.PreMoveTo(position.x, position.y);
            yield return MainController.GetInstance().Wait(0.5f);
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            elf.MoveTo(position.x, position.y);
        }

        /// <summary>
        /// Looks up the opposing elf at targetPosition. If none is there, it ends before selecting
        /// or highlighting anything. Otherwise it runs the same select, preview, wait and act
        /// sequence as MoveAction and passes the target elf to PrePunchTo and PunchTo.
        /// </summary>
        public IEnumerator PunchAction(Elf attackElf, PositionData targetPosition)
        {
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            GameObject targetElfObj = elfGroup.GetEnemyElfByPosition(attackElf.GetTeam(), targetPosition.x, targetPosition.y);
            if (targetElfObj == null)
            {
                yield break;
            }
            Elf targetElf = targetElfObj.GetComponent<Elf>();

            attackElf.SetSelect();
            attackElf.ShowOperateRange();
            yield return MainController.GetInstance().Wait(0.5f);
            attackElf.PrePunchTo(targetPosition.x, targetPosition.y, targetElf);
            yield return MainController.GetInstance().Wait(0.5f);
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            attackElf.PunchTo(targetPosition.x, targetPosition.y, targetElf);
        }

        /// <summary>
        /// Plays only the first landing in jumpStep.list; CalculateJumpScore puts at most one
        /// landing there. An empty list ends the coroutine before any highlight changes.
        /// </summary>
        public IEnumerator JumpAction(Elf jumpElf, JumpStep jumpStep)
        {
            if(jumpStep.list.Count == 0)
            {
                yield break;
            }
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            jumpElf.SetSelect();
            jumpElf.ShowOperateRange();
            yield return MainController.GetInstance().Wait(0.5f);
            PositionData firstStep = jumpStep.list[0];
            jumpElf.PreJumpTo(firstStep.x, firstStep.y);
            yield return MainController.GetInstance().Wait(0.5f);
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            jumpElf.JumpTo(firstStep.x, firstStep.y);
        }

        /// <summary>
        /// Builds the combined set of squares where elf could be attacked by appending
        /// ElfMoveRange.GetDangerousArea(elf, enemy) for each enemy that is not knocked out and has
        /// life left. A square threatened by several enemies appears more than once, but callers
        /// only test membership, so duplicates do not change results. An empty or fully defeated
        /// enemy list gives an empty area.
        /// </summary>
        List<PositionData> CalculateDangerousArea(List<Elf> enemyList, Elf elf)
        {
            List<PositionData> dangerousArea = new List<PositionData>();
            ElfMoveRange elfMoveRange = MainController.GetInstance().battleMenu.elfMoveRange;
            for (int i = 0; i < enemyList.Count; i++)
            {
                Elf threatElf = enemyList[i];
                if (threatElf.GetIsKnockOut() || threatElf.GetCurrentLife() <= 0)
                {
                    continue;
                }
                List<PositionData> threateArea = elfMoveRange.GetDangerousArea(elf, threatElf);
                for (int j = 0; j < threateArea.Count; j++)
                {
                    dangerousArea.Add(threateArea[j]);
                }
            }
            return dangerousArea;
        }

        /// <summary>
        /// Scores one jump of elf to jumpPosition. When an enemy stands on the jumped square, the
        /// landing is added to the step. A king scores 9999999 plus damage, so it beats every other
        /// jump. A hit that removes all remaining life scores 999 minus the victim's attack, so
        /// knockouts beat plain damage and lower-attack victims rank higher. Any other hit scores
        /// its damage. With no enemy there the step keeps value 0 and an empty list.
        /// </summary>
        JumpStep CalculateJumpScore(Elf elf, PositionData elfPosition, PositionData jumpPosition, 
            List<Elf> enemyList, 
            List<PositionData> alliancePositionList, List<PositionData> enemyPositionList)
        {
            JumpStep jumpStep = new JumpStep();

            List<PositionData> jumpRange = GetJumpRangeByPosition(elfPosition, elf.GetTeam(), alliancePositionList, enemyPositionList);
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            // The jumped square is the midpoint. For example, (2,2) to (4,4) gives (3,3). For a
            // two-square diagonal jump the coordinate sums are even, so the integer division is
            // exact.
            int enemyX = (elfPosition.x + jumpPosition.x) / 2;
            int enemyY = (elfPosition.y + jumpPosition.y) / 2;
            for(int i=0; i<enemyPositionList.Count; i++)
            {
                if(enemyPositionList[i].x == enemyX && enemyPositionList[i].y == enemyY)
                {
                    jumpStep.list.Add(jumpPosition);
                    // enemyList is read with the position list's index, so enemyList and
                    // enemyPositionList must be in the same order.
                    int damage = elfAction.GetDamage(elf, enemyList[i], true);
                    if (enemyList[i].IsKing())
                    {
                        jumpStep.value = 9999999 + damage;
                    }
                    else
                    {
                        int enemyHP = enemyList[i].GetCurrentLife();
                        int value = damage;
                        // For example, damage 4 against an enemy with 3 life and attack 2 scores
                        // 997, while damage 2 against the same enemy scores just 2.
                        if(damage >= enemyHP)
                        {
                            int enemyAttack = enemyList[i].GetAttribute(Attribute.Attack, true);
                            value = 999 - enemyAttack;
                        }
                        jumpStep.value = value;
                    }
                    return jumpStep;
                }
            }
            return jumpStep;
        }

        //refer to ElfJump
        List<PositionData> GetJumpRangeByPosition(PositionData pos, Team team, List<PositionData> alliancePositionList, List<PositionData> enemyPositionList)
        {
            // Returns the diagonal landings two squares ahead of pos, where Red moves toward
            // higher y and Blue toward lower y. A landing is kept only if it is a valid grid
            // square with no ally, no enemy and no obstacle, and an enemy stands on the diagonal
            // square between. For example, Red at (1,2) may land on (3,4) over (2,3); (-1,4) fails
            // IsValidGrid. Piece positions come only from the two lists passed in.
            List<PositionData> jumpRange = new List<PositionData>();
            PositionTool posTool = PositionTool.GetInstance();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            ObstacleGroup blockGroup = MainController.GetInstance().battleMenu.obstacleGroup.GetComponent<ObstacleGroup>();
            if (team == Team.Red)
            {
                PositionData frontTop = new PositionData(pos.x + 2, pos.y + 2);
                PositionData enemyTop = new PositionData(pos.x + 1, pos.y + 1);

                if (checkerboard.IsValidGrid(frontTop.x, frontTop.y) && !posTool.IsPositionInList(frontTop, alliancePositionList)
                    && !posTool.IsPositionInList(frontTop, enemyPositionList) && blockGroup.IsPositionHasObstacle(frontTop) == false
                    && posTool.IsPositionInList(enemyTop, enemyPositionList))
                {
                    jumpRange.Add(frontTop);
                }

                PositionData frontBottom = new PositionData(pos.x - 2, pos.y + 2);
                PositionData enemyBottom = new PositionData(pos.x - 1, pos.y + 1);

                if (checkerboard.IsValidGrid(frontBottom.x, frontBottom.y) && !posTool.IsPositionInList(frontBottom, alliancePositionList)
                    && !posTool.IsPositionInList(frontBottom, enemyPositionList) && blockGroup.IsPositionHasObstacle(frontBottom) == false 
                    && posTool.IsPositionInList(enemyBottom, enemyPositionList))
                {
                    jumpRange.Add(frontBottom);
                }
            }
            else
            {
                PositionData frontTop = new PositionData(pos.x + 2, pos.y - 2);
                PositionData enemyTop = new PositionData(pos.x + 1, pos.y - 1);

                if (checkerboard.IsValidGrid(frontTop.x, frontTop.y) && !posTool.IsPositionInList(frontTop, alliancePositionList)
                    && !posTool.IsPositionInList(frontTop, enemyPositionList) && blockGroup.IsPositionHasObstacle(frontTop) == false 
                    && posTool.IsPositionInList(enemyTop, enemyPositionList))
                {
                    jumpRange.Add(frontTop);
                }

                PositionData frontBottom = new PositionData(pos.x - 2, pos.y - 2);
                PositionData enemyBottom = new PositionData(pos.x - 1, pos.y - 1);

                if (checkerboard.IsValidGrid(frontBottom.x, frontBottom.y) && !posTool.IsPositionInList(frontBottom, alliancePositionList)
                    && !posTool.IsPositionInList(frontBottom, enemyPositionList) && blockGroup.IsPositionHasObstacle(frontBottom) == false 
                    && posTool.IsPositionInList(enemyBottom, enemyPositionList))
                {
                    jumpRange.Add(frontBottom);
                }
            }
            return jumpRange;
        }

        /// <summary>
        /// Returns true only when both squares are on the board, back holds no elf of either team,
        /// and front holds an elf of the opposing team.
        /// </summary>
        bool CheckElfWillBeAttackByPosition(Elf elf, PositionData front, PositionData back)
        {
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Team team = elf.GetTeam();
            if (checkerboard.IsValidGrid(front.x, front.y) && checkerboard.IsValidGrid(back.x, back.y)
                && elfGroup.GetElfByPosition(back.x, back.y) == null
                && elfGroup.GetEnemyElfByPosition(team, front.x, front.y) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks one elf from pAllianceList and one destination, starts MoveAction for them and
        /// returns true; otherwise it returns false without acting. Each elf's move range is split
        /// into safe and risky squares against that elf's own dangerous area. Safe squares are
        /// tried first across all elves. Risky squares are tried only when moveToRisk is true and
        /// no elf has a safe square.
        /// </summary>
        bool CalculateAndLaunchMoveActionFromList(List<Elf> pAllianceList, List<Elf> pEnemyList, Team team, bool moveToRisk, bool weakElfMoveFirst)
        {
            PositionTool posTool = PositionTool.GetInstance();
            //get DangerousArea
            List<List<PositionData>> allianceDangerousAreaList = new List<List<PositionData>>();
            for (int i = 0; i < pAllianceList.Count; i++)
            {
                List<PositionData> dangerousArea = CalculateDangerousArea(pEnemyList, pAllianceList[i]);
                allianceDangerousAreaList.Add(dangerousArea);
            }
            //get MoveRange
            List<List<PositionData>> allianceMoveRangeList = new List<List<PositionData>>();
            for (int i = 0; i < pAllianceList.Count; i++)
            {
                allianceMoveRangeList.Add(pAllianceList[i].GetMoveRange());
            }
            //vertify safe range, check the risk are in DangerousArea
            List<List<PositionData>> allianceSafeRangeList = new List<List<PositionData>>();
            List<List<PositionData>> allianceRiskRangeList = new List<List<PositionData>>();
            for (int i = 0; i < allianceMoveRangeList.Count; i++)
            {
                allianceSafeRangeList.Add(new List<PositionData>());
                allianceRiskRangeList.Add(new List<PositionData>());
                for (int j = 0; j < allianceMoveRangeList[i].Count; j++)
                {
                    if(posTool.IsPositionInList(allianceMoveRangeList[i][j], allianceDangerousAreaList[i]))
                    {
                        allianceRiskRangeList[i].Add(allianceMoveRangeList[i][j]);
                    }
                    else
                    {
                        allianceSafeRangeList[i].Add(allianceMoveRangeList[i][j]);
                    }
                }
            }
            int selectedIndex = -1;
            PositionData targetPosition = new PositionData(-1, -1);
            int selectedValue = -9999999;
            for (int i = 0; i < allianceSafeRangeList.Count; i++)
            {
                if (allianceSafeRangeList[i].Count == 0)
                {
                    continue;
                }
                int currentLife = pAllianceList[i].GetCurrentLife();
                int attack = pAllianceList[i].GetCurrentAttack();
                // Only one random square per elf is scored, and the elf's other safe squares are
                // never compared, so the choice is random when several exist.
                int randomIndex = 0;
                if (allianceSafeRangeList[i].Count > 1)
                {
                    randomIndex = Random.Range(0, allianceSafeRangeList[i].Count);
                }
                // With weakElfMoveFirst the negated strength is kept, so weak elves score higher;
                // otherwise the sign flips. A king loses 50 more. For example, a Red elf with life
                // 4 and attack 2 landing on row 3 scores -10 - 6 = -16 weak-first, or 10 - 6 = 4
                // strong-first.
                int value = -(currentLife + 3 * attack);
                if(!weakElfMoveFirst)
                {
                    value = -1 * value;
                }
                if (pAllianceList[i].IsKing())
                {
                    value += -50;
                }
                int posY = allianceSafeRangeList[i][randomIndex].y;
                if (team == Team.Red)
                {
                    // For Red, landing on row 1 or 0 adds a large bonus that grows with strength.
                    // For example, life 4 and attack 2 on row 0 add 999 + 20 = 1019. Any other row
                    // subtracts twice its y, so lower rows score higher.
                    if(posY == 1)
                    {
                        value += 500 + 2*(currentLife+3*attack);
                    }else if(posY == 0)
                    {
                        value += 999 + 2*(currentLife+3*attack);
                    }else
                    {
                        value -= posY * 2;
                    }
                }
                // Blue mirrors Red: rows 5 and 6 get the bonus, and other rows lose (6 - y) * 2.
                if (team == Team.Blue)
                {
                    if (posY == 5)
                    {
                        value += 500 + 2 * (currentLife + 3 * attack);
                    }
                    else if (posY == Config.MaxBattleBoardRowIndex)
                    {
                        value += 999 + 2 * (currentLife + 3 * attack);
                    }
                    else
                    {
                        value -= (Config.MaxBattleBoardRowIndex-posY) * 2;
                    }
                }
                // The strict comparison keeps the earliest elf on a tie. selectedValue starts at
                // -9999999, so any scored safe candidate is taken.
                if (value > selectedValue)
                {
                    selectedValue = value;
                    selectedIndex = i;
                    targetPosition = allianceSafeRangeList[i][randomIndex];
                }
            }
            if (selectedIndex != -1)
            {
                Debug.Log("safe move elf index " + selectedIndex);
                Debug.Log("safe move value " + selectedValue);
                Debug.Log("safe move target x " + targetPosition.x + ", y " + targetPosition.y);
                MainController.GetInstance().StartCoroutine(MoveAction(pAllianceList[selectedIndex], targetPosition));
                return true;
            }
            // Without moveToRisk, having no safe square anywhere means no move is made.
            if(!moveToRisk)
            {
                return false;
            }
            selectedIndex = -1;
            targetPosition = new PositionData(-1, -1);
            // The risky pass ignores rows and the king penalty and always ranks weaker elves
            // first. Because it starts at -9999, an elf whose life + 3 * attack reaches 9999 is
            // never chosen here.
            selectedValue = -9999;
            for (int i = 0; i < allianceRiskRangeList.Count; i++)
            {
                if (allianceRiskRangeList[i].Count == 0)
                {
                    continue;
                }
                int currentLife = pAllianceList[i].GetCurrentLife();
                int attack = pAllianceList[i].GetCurrentAttack();
                int randomIndex = 0;
                if (allianceRiskRangeList[i].Count > 1)
                {
                    randomIndex = Random.Range(0, allianceRiskRangeList[i].Count);
                }
                int value = -(currentLife + 3 * attack);
                if (value > selectedValue)
                {
                    selectedValue = value;
                    selectedIndex = i;
                    targetPosition = allianceRiskRangeList[i][randomIndex];
                }
            }
            if (selectedIndex != -1)
            {
                Debug.Log("risk move elf index " + selectedIndex);
                Debug.Log("risk move value " + selectedValue);
                Debug.Log("risk move target x " + targetPosition.x + ", y " + targetPosition.y);
                MainController.GetInstance().StartCoroutine(MoveAction(pAllianceList[selectedIndex], targetPosition));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Holds the result of CalculateJumpScore: value is the score and list holds the landing
        /// square. A new instance has value 0 and an empty list, which RunAI uses as the score to
        /// beat.
        /// </summary>
        public class JumpStep
        {
            public int value;
            public List<PositionData> list;
            public JumpStep()
            {
                value = 0;
                list = new List<PositionData>();
            }
        }
    }
}
