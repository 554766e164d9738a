/*
 * Keeps every elf on the battle board as a child of one of the allElfGroup row objects and answers
 * team, selection, king and position queries by walking those children. Init builds both teams
 * from BattleElfDataController data. It draws objects from elfPool and puts knocked-out elves into
 * their team's rest deck instead of a row group. Position lookups read coordinates from the data
 * controller by elf index, not from transforms, so the data and the hierarchy must stay in step.
 * The operable-state and effect methods handle a team's board elves and rest-deck elves together,
 * fetching the deck list from the battle menu on each call.
 */
using Common.Datacache;
using Common.Pool;
using Common.Tool;
using System.Collections.Generic;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    public class ElfGroup : MonoBehaviour
    {
        /// <summary>
        /// One group object per board row. Init and SetGroupWithPositionY index this array by an
        /// elf's y, so it needs an entry for every row in use, or the parenting throws
        /// IndexOutOfRangeException.
        /// </summary>
        public GameObject[] allElfGroup;
        public GameObject topElfGroup;

        /// <summary>
        /// Supplies elf objects during Init. An elf with no life left is removed with Destroy
        /// rather than handed back to this pool.
        /// </summary>
        public ObjectPool elfPool;


        /// <summary>
        /// Blue is built before red. Both steps read the rest deck menus from MainController, so
        /// the battle menu and its decks must exist before this runs.
        /// </summary>
        public void Init()
        {       
          InitBlueTeamElf();
          InitRedTeamElf();
        }

        public void SetGroupWithPositionY(GameObject elfObj)
        {
            // Parents the elf under the group for its current y. Passing false to SetParent keeps
            // the local transform values, so the elf's local offset carries over to the new row.
            PositionData position = elfObj.GetComponent<Elf>().GetPosition();    
            elfObj.transform.SetParent(allElfGroup[position.y].transform, false);
        }

        public void SetElfToSpecificGroup(GameObject elfObj, int groupIndex)
        {
            // groupIndex indexes allElfGroup as given, with no range check.
            elfObj.transform.SetParent(allElfGroup[groupIndex].transform, false);
        }

        public void InitBlueTeamElf()
        {
            // Each data entry takes one pooled object, even if that object is destroyed straight
            // after.
            BattleElfData[] blueTeamElfDatas = BattleElfDataController.GetInstance().GetBlueTeamElfData();
            RestDeckMenu restDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            for (int i = 0; i < blueTeamElfDatas.Length; i++)
            {
                GameObject elfObj = elfPool.GetObject();

                // Knocked-out entries go to the rest deck slot named by deckIndex; the others go
                // to the row group of their stored y. In both branches the elf is refreshed first,
                // because the life check reads the refreshed value.
                if (blueTeamElfDatas[i].isKonckOut)
                {
                    Debug.Log("deckIndex " + blueTeamElfDatas[i].deckIndex);
                    GameObject deckObj = restDeckMenu.GetDeckByIndex(blueTeamElfDatas[i].deckIndex);
                    elfObj.GetComponent<Elf>().RefreshAsBlueTeam(blueTeamElfDatas[i]);
                    //处理落败后又出生的精灵
                    if(elfObj.GetComponent<Elf>().GetCurrentLife() <= 0)
                    {
                        // A refreshed life of 0 or below removes the object, so the team can end
                        // up with fewer elves than data entries. For example, three entries with
                        // one at life 0 leave two elves placed.
                        Destroy(elfObj);
                    }
                    else
                    {
                        deckObj.GetComponent<RestDeck>().InitWithElf(elfObj);
                    }                       
                }
                else
                {
                    elfObj.GetComponent<Elf>().RefreshAsBlueTeam(blueTeamElfDatas[i]);
                    //处理落败后又出生的精灵
                    if (elfObj.GetComponent<Elf>().GetCurrentLife() <= 0)
                    {
                        Destroy(elfObj);
                    }
                    else
                    {
                        // Placed by the data's y, not by Elf.GetPosition as SetGroupWithPositionY
                        // does.
                        SetElfToSpecificGroup(elfObj, blueTeamElfDatas[i].position.y);
                    }
                }
            }
        }

        public void InitRedTeamElf()
        {
            // Same flow as InitBlueTeamElf, but through RefreshAsRedTeam and the red rest deck.
            BattleElfData[] redTeamElfDatas = BattleElfDataController.GetInstance().GetRedTeamElfData();
            RestDeckMenu restDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            for (int i = 0; i < redTeamElfDatas.Length; i++)
            {
                GameObject elfObj = elfPool.GetObject();

                if (redTeamElfDatas[i].isKonckOut)
                {
                    GameObject deckObj = restDeckMenu.GetDeckByIndex(redTeamElfDatas[i].deckIndex);
                    elfObj.GetComponent<Elf>().RefreshAsRedTeam(redTeamElfDatas[i]);
                    //处理落败后又出生的精灵
                    if (elfObj.GetComponent<Elf>().GetCurrentLife() <= 0)
                    {
                        Destroy(elfObj);
                    }
                    else
                    {
                        deckObj.GetComponent<RestDeck>().InitWithElf(elfObj);
                    }
                }
                else
                {
                    elfObj.GetComponent<Elf>().RefreshAsRedTeam(redTeamElfDatas[i]);
                    //处理落败后又出生的精灵
                    if (elfObj.GetComponent<Elf>().GetCurrentLife() <= 0)
                    {
                        Destroy(elfObj);
                    }
                    else
                    {
                        SetElfToSpecificGroup(elfObj, redTeamElfDatas[i].position.y);
                    }
                }              
            }
        }

        /// <summary>
        /// Visits every child of every row group regardless of team. Each child is expected to
        /// carry an Elf component.
        /// </summary>
        public void CloseAllElfMark()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j  = 0; j < allElfGroup[i].transform.childCount; j ++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    elfObj.GetComponent<Elf>().CloseAllMark();
                }
            }
        }

        /// <summary>
        /// Hides only the pre-select mark; the other marks stay as they are.
        /// </summary>
        public void CloseAllElfPreSelectMark()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    elfObj.GetComponent<Elf>().preSelectMark.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Clears stored targets on the row-group elves of both teams.
        /// </summary>
        public void ClearAllElfStoredTarget()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    elfObj.GetComponent<Elf>().ClearStoredTarget();
                }
            }
        }

        /// <summary>
        /// Unselects every row-group elf of both teams.
        /// </summary>
        public void UnselectAllElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    elfObj.GetComponent<Elf>().SetUnSelect();
                }
            }
        }

        /// <summary>
        /// Returns the first blue elf whose selectMark is active, scanning groups in index order
        /// and children in sibling order, or null if there is none. If several are marked, only the
        /// first one found is returned.
        /// </summary>
        public GameObject GetSelectBlueTeamElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Blue) && (elfObj.GetComponent<Elf>().selectMark.activeSelf))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Red counterpart of GetSelectBlueTeamElf, with the same first-match rule.
        /// </summary>
        public GameObject GetSelectRedTeamElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Red) && (elfObj.GetComponent<Elf>().selectMark.activeSelf))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Blue is checked first, so if a blue elf and a red elf both record the same cell, the
        /// blue one is returned.
        /// </summary>
        public GameObject GetElfByPosition(int x, int y)
        {
            GameObject elfObj = GetBlueTeamElfByPosition(x, y);
            if (elfObj == null)
            {
               return GetRedTeamElfByPosition(x, y);
            }
            return elfObj;

        }

        /// <summary>
        /// Matches against the coordinates BattleElfDataController stores for the elf's index, not
        /// against its transform. Knocked-out elves and elves at life 0 or below are skipped, and a
        /// missing data entry counts as no match.
        /// </summary>
        public GameObject GetBlueTeamElfByPosition(int x, int y)
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if (elfObj.GetComponent<Elf>().GetTeam() == Team.Blue)
                    {
                        Elf elf = elfObj.GetComponent<Elf>();
                        if(elf.GetIsKnockOut() || elf.GetCurrentLife() <= 0)
                        {
                            continue;
                        }

                        int elfIndex = elf.GetIndex();
                        BattleElfData elfData = BattleElfDataController.GetInstance().GetBlueTeamElfDataByIndex(elfIndex);

                        if (elfData != null && (elfData.position.x == x && elfData.position.y == y))
                        {
                            return elfObj;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same filtering and data-based matching as GetBlueTeamElfByPosition, using the red data
        /// entries.
        /// </summary>
        public GameObject GetRedTeamElfByPosition(int x, int y)
        {

            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if (elfObj.GetComponent<Elf>().GetTeam() == Team.Red)
                    {
                        Elf elf = elfObj.GetComponent<Elf>();
                        if (elf.GetIsKnockOut() || elf.GetCurrentLife() <= 0)
                        {
                            continue;
                        }

                        int elfIndex = elf.GetIndex();
                        BattleElfData elfData = BattleElfDataController.GetInstance().GetRedTeamElfDataByIndex(elfIndex);

                        if (elfData != null && (elfData.position.x == x && elfData.position.y == y))
                        {
                            return elfObj;
                        }
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// The caller's team picks the opposite side: Red looks up blue elves and Blue looks up red
        /// ones. Any other value gives null.
        /// </summary>
        public GameObject GetEnemyElfByPosition(Team team,int x, int y)
        {           
            switch (team)
            {
                case Team.Red:
                    return GetBlueTeamElfByPosition(x, y);

                case Team.Blue:
                    return GetRedTeamElfByPosition(x, y);
                default:
                    return null;
            }  
        }

        /// <summary>
        /// Mirror of GetEnemyElfByPosition: the lookup stays on the caller's own side.
        /// </summary>
        public GameObject GetAllianceElfByPosition(Team team, int x, int y)
        {
            switch (team)
            {
                case Team.Red:
                    return GetRedTeamElfByPosition(x, y);

                case Team.Blue:
                    return GetBlueTeamElfByPosition(x, y);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the first blue king among the row groups without checking life or knock-out, so
        /// a dead king can still be returned. IsBlueTeamKingDead checks its life afterwards.
        /// </summary>
        public GameObject GetBlueTeamKingElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Blue) && (elfObj.GetComponent<Elf>().IsKing()))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetBlueTeamKingElf: returns the first red king found, with no life check.
        /// </summary>
        public GameObject GetRedTeamKingElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Red) && (elfObj.GetComponent<Elf>().IsKing()))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first blue elf flagged as combo jump attacking; CancelAllElfComboAttack
        /// clears that flag.
        /// </summary>
        public GameObject GetBlueTeamComboAttackingElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Blue) && (elfObj.GetComponent<Elf>().IsComboJumpAttacking()))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Red counterpart; the first matching elf in scan order is returned.
        /// </summary>
        public GameObject GetRedTeamComboAttackingElf()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    if ((elfObj.GetComponent<Elf>().GetTeam() == Team.Red) && (elfObj.GetComponent<Elf>().IsComboJumpAttacking()))
                    {
                        return elfObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the combo flag on every row-group elf of both teams at once.
        /// </summary>
        public void CancelAllElfComboAttack()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();                
                    elf.SetComboJumpAttacking(false);              
                }
            }
        }

        /// <summary>
        /// Any Team value other than Red or Blue gives null.
        /// </summary>
        public GameObject GetKingElf(Team team)
        {
            switch (team)
            {
                case Team.Red:
                    return GetRedTeamKingElf();

                case Team.Blue:
                    return GetBlueTeamKingElf();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Needs a blue king under the row groups: with none, GetKingElf returns null and the
        /// GetComponent call throws. The position comes from the data controller, looked up by the
        /// king's index.
        /// </summary>
        public PositionData GetBlueKingPosition()
        {
            GameObject kingElfObj = GetKingElf(Team.Blue);
            int index = kingElfObj.GetComponent<Elf>().GetIndex();

            return BattleElfDataController.GetInstance().GetElfPositionByIndex(Team.Blue, index);
        }

        /// <summary>
        /// Same precondition as GetBlueKingPosition: a red king must be present.
        /// </summary>
        public PositionData GetRedKingPosition()
        {
            GameObject kingElfObj = GetKingElf(Team.Red);
            int index = kingElfObj.GetComponent<Elf>().GetIndex();

            return BattleElfDataController.GetInstance().GetElfPositionByIndex(Team.Red, index);
        }

        /// <summary>
        /// Collects positions from the data controller for every row-group elf of both teams.
        /// Unlike GetBlueTeamElfByPosition it has no knock-out or life filter. IsPositionInList
        /// drops repeats, so two elves recorded at one cell give one entry.
        /// </summary>
        public List<PositionData> GetAllElfPosition()
        {
            List<PositionData> positionList = new List<PositionData>();

            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    PositionData pos = BattleElfDataController.GetInstance().GetElfPositionByIndex(elf.GetTeam(), elf.GetIndex());

                    if (!PositionTool.GetInstance().IsPositionInList(pos, positionList))
                    {
                        positionList.Add(pos);
                    }

                }
            }
  
            return positionList;
        }

        /// <summary>
        /// Same as GetAllElfPosition but limited to blue elves; the team filter runs before the
        /// data lookup.
        /// </summary>
        public List<PositionData> GetAllBlueTeamElfPosition()
        {
            List<PositionData> positionList = new List<PositionData>();

            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    if (elf.GetTeam() == Team.Blue)
                    {
                        PositionData pos = BattleElfDataController.GetInstance().GetElfPositionByIndex(elf.GetTeam(), elf.GetIndex());
                        if (!PositionTool.GetInstance().IsPositionInList(pos, positionList))
                        {
                            positionList.Add(pos);
                        }
                    }                

                }
            }

            return positionList;
        }

        /// <summary>
        /// Red counterpart of GetAllBlueTeamElfPosition, with the same duplicate rule.
        /// </summary>
        public List<PositionData> GetAllRedTeamElfPosition()
        {
            List<PositionData> positionList = new List<PositionData>();

            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    if (elf.GetTeam() == Team.Red)
                    {
                        PositionData pos = BattleElfDataController.GetInstance().GetElfPositionByIndex(elf.GetTeam(), elf.GetIndex());
                        if (!PositionTool.GetInstance().IsPositionInList(pos, positionList))
                        {
                            positionList.Add(pos);
                        }
                    }

                }
            }

            return positionList;
        }

        /// <summary>
        /// Ticks buffs once per call for every elf of both teams, on the board and in both rest
        /// decks. For each elf the life and attack refresh comes after the decrement, so the
        /// refreshed values are computed once the buff timers have moved.
        /// </summary>
        public void DecreaseAllElfBuffTime()
        {
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    elf.DecreaseBuffTime();

                    elf.RefreshLife();
                    elf.RefreshAttack();
                }
            }

            //把地图外的精灵也算上
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();
            for (int n = 0; n < blueTeamDeckElfs.Count; n ++)
            {
                blueTeamDeckElfs[n].DecreaseBuffTime();

                blueTeamDeckElfs[n].RefreshLife();
                blueTeamDeckElfs[n].RefreshAttack();
            }

            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();
            for (int n = 0; n < redTeamDeckElfs.Count; n++)
            {
                redTeamDeckElfs[n].DecreaseBuffTime();

                redTeamDeckElfs[n].RefreshLife();
                redTeamDeckElfs[n].RefreshAttack();
            }
        }

        /// <summary>
        /// Red returns the red list; any other Team value returns the blue list.
        /// </summary>
        public List<Elf> GetAllElfByTeam(Team team)
        {
            if(team == Team.Red)
            {
                return GetAllRedTeamElf();
            }
            else
            {
                return GetAllBlueTeamElf();
            }

        }
        /// <summary>
        /// Sorts the given list in place, ascending by GetIndex. List.Sort is not stable, so elves
        /// with equal indexes may come out in any order.
        /// </summary>
        public void SortElfListByIndex(List <Elf> list)
        {
            list.Sort(delegate (Elf x, Elf y)
            {
                int index_x = x.GetIndex();
                int index_y = y.GetIndex();
                return index_x.CompareTo(index_y);
            });
        }
        /// <summary>
        /// Lists the blue children of the row groups in group order, then sibling order, with no
        /// knock-out or life filter.
        /// </summary>
        public List<Elf> GetAllBlueTeamElf()
        {
            List<Elf> elfList = new List<Elf>();
            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    if (elf.GetTeam() == Team.Blue)
                    {
                        elfList.Add(elf);
                    }

                }
            }
        
            return elfList;
        }

        /// <summary>
        /// Red counterpart of GetAllBlueTeamElf, also without a knock-out or life filter.
        /// </summary>
        public List<Elf> GetAllRedTeamElf()
        {
            List<Elf> elfList = new List<Elf>();

            for (int i = 0; i < allElfGroup.Length; i++)
            {
                for (int j = 0; j < allElfGroup[i].transform.childCount; j++)
                {
                    GameObject elfObj = allElfGroup[i].transform.GetChild(j).gameObject;
                    Elf elf = elfObj.GetComponent<Elf>();
                    if (elf.GetTeam() == Team.Red)
                    {
                        elfList.Add(elf);
                    }

                }
            }

            return elfList;
        }

        /// <summary>
        /// A missing king counts as dead, and so does a king at life 0 or below.
        /// </summary>
        public bool IsRedTeamKingDead()
        {
            GameObject kingElf = GetRedTeamKingElf();
            if(kingElf == null)
            {
                return true;
            }
            else if (kingElf.GetComponent<Elf>().GetCurrentLife() <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as IsRedTeamKingDead, applied to the blue king.
        /// </summary>
        public bool IsBlueTeamKingDead()
        {
            GameObject kingElf = GetBlueTeamKingElf();
            if (kingElf == null)
            {
                return true;
            } 
            if (kingElf.GetComponent<Elf>().GetCurrentLife() <= 0)
            {
                return true;
            }
        
            return false;
        }

        /// <summary>
        /// Decides which elves may act. If any board elf can jump, only the jumpers stay operable,
        /// and every other board elf and every deck elf is disabled. With no jumper, all board and
        /// deck elves become operable. For example, board elves A (can jump) and B (cannot) with
        /// deck elf C give A true, B false, C false; if A could not jump either, all three would be
        /// true.
        /// </summary>
        public void CalculateOperableElf(List<Elf> allElfInGround, List<Elf> allElfInDeck)
        {

            List<Elf> jumpElfs = new List<Elf>();
            List<Elf> nonJumpElfs = new List<Elf>();

            // Splits the board elves by CheckElfCanJump; each board elf lands in exactly one of
            // the two lists.
            for (int n = 0; n < allElfInGround.Count; n ++)
            {
                if (!allElfInGround[n].CheckElfCanJump())
                {
                    nonJumpElfs.Add(allElfInGround[n]);
                }
                else
                {
                    jumpElfs.Add(allElfInGround[n]);
                }
            }

            if (jumpElfs.Count == 0)
            {
                    Debug.Log("no jump elf");
                SetElfListOperable(allElfInGround, true);
                SetElfListOperable(allElfInDeck, true);
                
            }
            else
            {
                Debug.Log("has jump elf");
                SetElfListOperable(jumpElfs, true);
                SetElfListOperable(nonJumpElfs, false);
                SetElfListOperable(allElfInDeck, false);
            }

        }

        /// <summary>
        /// Feeds the blue row-group elves and the blue rest deck into CalculateOperableElf; only
        /// blue flags change.
        /// </summary>
        public void CalculateBlueTeamOperableElf()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();
            CalculateOperableElf(allBlueTeamElf, blueTeamDeckElfs);
        }

        /// <summary>
        /// Red counterpart; only red flags change.
        /// </summary>
        public void CalculateRedTeamOperableElf()
        {
            List<Elf> allRedTeamElf = GetAllRedTeamElf();
            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();
            CalculateOperableElf(allRedTeamElf, redTeamDeckElfs);
        }

        /// <summary>
        /// Disables every elf of both teams, board and deck alike, red first. Nothing is re-enabled
        /// here.
        /// </summary>
        public void CloseAllElfOperteRight()
        {
            CloseAllRedElfOperteRight();
            CloseAllBlueElfOperteRight();
        }

        public void CloseAllRedElfOperteRight()
        {
            List<Elf> allRedTeamElf = GetAllRedTeamElf();
            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();

            SetElfListOperable(allRedTeamElf, false);
            SetElfListOperable(redTeamDeckElfs, false);
        }

        public void CloseAllBlueElfOperteRight()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            SetElfListOperable(allBlueTeamElf, false);
            SetElfListOperable(blueTeamDeckElfs, false);
        }

        /// <summary>
        /// Writes the same flag to each elf in the list; an empty list does nothing.
        /// </summary>
        public void SetElfListOperable(List<Elf> elfList, bool operable)
        {
            for (int n = 0; n < elfList.Count; n++)
            {
                elfList[n].SetOperable(operable);
            }
        }

        /// <summary>
        /// Applies the waiting look to all blue elves, board and deck, whatever their operable
        /// flag.
        /// </summary>
        public void ShowBlueTeamWaitForRedTeamEffect()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allBlueTeamElf.Count; n++)
            {
                allBlueTeamElf[n].ShowWaitForEnemyTurnEffect();
            }

            for (int n = 0; n < blueTeamDeckElfs.Count; n++)
            {
                blueTeamDeckElfs[n].ShowWaitForEnemyTurnEffect();
            }
        }

        /// <summary>
        /// Resets every blue elf, board and deck, to the normal look, whatever its operable flag.
        /// </summary>
        public void ShowBlueTeamNormalEffect()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allBlueTeamElf.Count; n++)
            {
                allBlueTeamElf[n].ShowNormalEffect();
            }

            for (int n = 0; n < blueTeamDeckElfs.Count; n++)
            {
                blueTeamDeckElfs[n].ShowNormalEffect();
            }
        }

        /// <summary>
        /// Picks each blue elf's look from its current IsOperable flag. The looks therefore match
        /// CalculateBlueTeamOperableElf's result only if that method ran first.
        /// </summary>
        public void ShowBlueTeamElfEffectByOperable()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allBlueTeamElf.Count; n++)
            {
                if (allBlueTeamElf[n].IsOperable())
                {
                    allBlueTeamElf[n].ShowOperableEffect();
                } 
                else
                {
                    allBlueTeamElf[n].ShowUnoperableEffect();
                }
            }

            for (int n = 0; n < blueTeamDeckElfs.Count; n++)
            {
                if (blueTeamDeckElfs[n].IsOperable())
                {
                    blueTeamDeckElfs[n].ShowOperableEffect();
                }
                else
                {
                    blueTeamDeckElfs[n].ShowUnoperableEffect();
                }
            }
        }


        /// <summary>
        /// Red counterpart of ShowBlueTeamNormalEffect.
        /// </summary>
        public void ShowRedTeamNormalEffect()
        {
            List<Elf> allRedTeamElf = GetAllRedTeamElf();
            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allRedTeamElf.Count; n++)
            {
                allRedTeamElf[n].ShowNormalEffect();
            }

            for (int n = 0; n < redTeamDeckElfs.Count; n++)
            {
                redTeamDeckElfs[n].ShowNormalEffect();
            }
        }

        /// <summary>
        /// Red counterpart of ShowBlueTeamElfEffectByOperable; the looks match only if
        /// CalculateRedTeamOperableElf ran first.
        /// </summary>
        public void ShowRedTeamElfEffectByOperable()
        {
            List<Elf> allRedTeamElf = GetAllRedTeamElf();
            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allRedTeamElf.Count; n++)
            {
                if (allRedTeamElf[n].IsOperable())
                {
                    allRedTeamElf[n].ShowOperableEffect();
                }
                else
                {
                    allRedTeamElf[n].ShowUnoperableEffect();
                }
            }

            for (int n = 0; n < redTeamDeckElfs.Count; n++)
            {
                if (redTeamDeckElfs[n].IsOperable())
                {
                    redTeamDeckElfs[n].ShowOperableEffect();
                }
                else
                {
                    redTeamDeckElfs[n].ShowUnoperableEffect();
                }
            }
        }

        /// <summary>
        /// Any elf in the blue rest deck makes this false at once, whatever its operable flag.
        /// Otherwise it is true only when every blue board elf has an empty GetOperateRange, and
        /// also when the team has no board elves at all. For example, two board elves with ranges
        /// of 0 and 3 cells give false.
        /// </summary>
        public bool IsNoBlueTeamElfOperable()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            if (blueTeamDeckElfs.Count > 0)
            {
                return false;
            }
            for (int n = 0; n < allBlueTeamElf.Count; n ++)
            {
                List<PositionData> operableRange = allBlueTeamElf[n].GetOperateRange();
                if (operableRange.Count > 0)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Red counterpart of IsNoBlueTeamElfOperable, with the same deck-first rule.
        /// </summary>
        public bool IsNoRedTeamElfOperable()
        {
            List<Elf> allRedTeamElf = GetAllRedTeamElf();
            RestDeckMenu redTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red);
            List<Elf> redTeamDeckElfs = redTeamDeckMenu.GetAllElfInDeck();

            if (redTeamDeckElfs.Count > 0)
            {
                return false;
            }
            for (int n = 0; n < allRedTeamElf.Count; n++)
            {
                List<PositionData> operableRange = allRedTeamElf[n].GetOperateRange();
                if (operableRange.Count > 0)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Shows the operable look on every blue elf, board and deck, without reading IsOperable,
        /// unlike ShowBlueTeamElfEffectByOperable.
        /// </summary>
        public void ResetBlueTeamElfEffectToOperable()
        {
            List<Elf> allBlueTeamElf = GetAllBlueTeamElf();
            RestDeckMenu blueTeamDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);
            List<Elf> blueTeamDeckElfs = blueTeamDeckMenu.GetAllElfInDeck();

            for (int n = 0; n < allBlueTeamElf.Count; n++)
            {
                allBlueTeamElf[n].ShowOperableEffect();             
            }

            for (int n = 0; n < blueTeamDeckElfs.Count; n++)
            {
                blueTeamDeckElfs[n].ShowOperableEffect();
            }
        }



    }
}
