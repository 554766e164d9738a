/*
 * Runs the animated actions a piece takes on the battle board and the rule checks that decide
 * which of those actions are legal. MoveAction, PunchAction and JumpAction animate a piece, apply
 * damage and fire skill triggers, then hand control to EndAction, which deals with reaching the
 * far row and ends every path through NextRound to pass the turn, either locally or through a PvP
 * handshake. Knockout, death and deck-return coroutines are nested inside these flows. DeadAction
 * can run the death animation detached, so its callers add fixed waits afterwards. The
 * knockoutFinished flag is the only state kept here, and it holds punch and jump actions open
 * until a running knockout completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using ChessBattleScene.RoundMenu;
using Base;
using Common.Datacache;
using Common.Network;
using Common.Effect;
using Common.Tool;
using Common.Movement;
using PrepareScene;
using static Common.Elf_Chess.Attribute;
using static Common.Elf_Chess.SkillTrigger;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// Keeps no board data of its own. Every method fetches the board, piece group, decks, effects
    /// and skill runner from the MainController singleton at call time, so each result reflects the
    /// live scene at that moment.
    /// </summary>
    public class ElfAction
    {
        /// <summary>
        /// Set to false only while KnockOutAction runs its king or deck animation, and back to true
        /// when that animation ends. PunchAction and JumpAction wait on it before calling
        /// EndAction, so the turn cannot pass mid-knockout. It starts true, so those waits pass at
        /// once when no knockout is running. Because it is an instance field, it only coordinates
        /// coroutines that run on the same ElfAction object.
        /// </summary>
        private bool knockoutFinished = true;

        public ElfAction()
        {

        }

        /// <summary>
        /// The result is the attacking piece's Attack attribute, with negative values raised to
        /// zero. For example, an Attack of 3 gives 3 damage and an Attack of -2 gives 0.
        /// </summary>
        public int GetDamage(Elf attacking, Elf attacked, bool isJump)
        {
            int attack = attacking.GetAttribute(Attack, true);

            if (attack<=0)
            {
                attack = 0;
            }

            return attack;
        }

        /// <summary>
        /// Recognises only a diagonal two-cell jump whose midpoint is the attacked piece. For
        /// example, an attacker at (2,3) aiming at (4,5) has both offsets equal to 2, and the
        /// midpoint (3,4) must equal the attacked piece's position. A straight jump, which
        /// IsElfJumpOpValid allows with a column offset of 0, returns false here.
        /// </summary>
        public bool IsJumpAction(Elf attacking, Elf attacked, Grid targetGrid)
        {
            PositionData atkPos = attacking.GetPosition();
            PositionData attPos = attacked.GetPosition();

            if (Mathf.Abs(atkPos.x - targetGrid.x) == 2 && Mathf.Abs(atkPos.y - targetGrid.y) == 2 && (atkPos.x + targetGrid.x) / 2 == attPos.x && (atkPos.y + targetGrid.y) / 2 == attPos.y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Blue scores by standing on the last row index and Red by standing on row 0. This matches
        /// the forward directions that IsElfMoveOpValid enforces: Blue's row grows and Red's row
        /// shrinks.
        /// </summary>
        public bool IsTouchdown(Elf elf)
        {
            Team team = elf.GetTeam();
            PositionData pos = elf.GetPosition();

            if (team == Team.Blue && pos.y==Config.MaxBattleBoardRowIndex)
            {
                return true;
            } else if (team == Team.Red && pos.y == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Plays a one-step move, then passes to EndAction so that a touchdown or a plain turn
        /// change follows.
        /// </summary>
        public IEnumerator MoveAction(Elf moveElf, int x, int y)
        {
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
            GameObject moveGrid = checkerboard.GetGridObject(x, y);

            moveElf.PlayMoveAnimation();

            // The walker is given 0.5 seconds, and the wait below matches that time. The logical
            // position is therefore written only after the piece has visually arrived, and the
            // landing sound plays at that moment.
            moveElf.gameObject.GetComponent<SplineWalker>().MoveLinear(moveElf.gameObject, moveGrid, false, 0.5f, SplineWalkerMode.Once);

            AudioController audioController = AudioController.GetInstance();

            yield return MainController.GetInstance().Wait(0.5f);
            moveElf.SetPosition(x, y);
            audioController.PlaySound(audioController.elfPutGround);

            yield return MainController.GetInstance().Wait(0.1f);
            Debug.Log("move end action");

            yield return EndAction(moveElf);
        }

        /// <summary>
        /// Resolves a melee exchange. Both pieces damage each other, skill triggers fire in a fixed
        /// order, the attacked piece is knocked out or killed, and a surviving attacker slides into
        /// cell (x, y). Control always ends in EndAction for the attacker, which also covers the
        /// case where the attacker died.
        /// </summary>
        public IEnumerator PunchAction(Elf attacking, Elf attacked, int x, int y)
        {
            Team team = attacking.GetTeam();
            int elfIndex = attacking.GetIndex();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();
            ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;

            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, elfIndex);

            attacking.PlayPunchAnimation(x, y);

            // The two 0.15-second waits time the impact effect and sound to the punch animation
            // before any damage is applied.
            yield return MainController.GetInstance().Wait(0.15f);

            GameObject attackTargetEffect = EffectController.GetInstance().GetEffect("AttackTargetEffect001");
            PositionTool.GetInstance().SetPositionA2B(attackTargetEffect, attacked.gameObject);

            AudioController audioController = AudioController.GetInstance();
            audioController.PlaySound(audioController.elfAttack);

            yield return MainController.GetInstance().Wait(0.15f);

            // The attacker hits first. In the next step the defender hits back with its own Attack
            // value. For example, with attacker Attack 3 and defender Attack 2, the defender loses
            // 3 life and the attacker loses 2, whatever the outcome of the first hit.
            int damage = GetDamage(attacking, attacked, false);

            attacked.GainDamage(damage);
            attacked.RefreshLife();

            damage = GetDamage(attacked, attacking, false);

            attacking.GainDamage(damage);
            attacking.RefreshLife();

            string attackingSkillName = attacking.GetSkillFuncName();
            // Skill parameters are always the pair (self, other). The same array is reused for the
            // AfterSelfAttack and AfterSelfKillEnemy triggers.
            GameObject[] attackingSkillParameters = new GameObject[2] { attacking.gameObject, attacked.gameObject };

            // AfterSelfAttack skills run after both hits and before any death is checked, so the
            // skill sees both pieces with their reduced life.
            if (attacking.GetSkillTrigger() == AfterSelfAttack)
            {
                elfSkill.Excute(attackingSkillName, attackingSkillParameters,0);
                yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());
            }

            yield return MainController.GetInstance().Wait(0.35f);

            // KnockOut is called on the attacked piece before its life is checked below, whether
            // or not it survives.
            attacked.KnockOut();
            Object.Destroy(attackTargetEffect);

            // The AfterSelfDead trigger is read before DeadAction can destroy the piece. It is
            // used later to choose the settling wait.
            bool attackedDeadTrigger = false;

            if (attacked.GetSkillTrigger() == AfterSelfDead)
            {
                attackedDeadTrigger = true;
            }

            bool attackedElfDead = false;
            bool attackingElfDead = false;

            // An AfterSelfKillEnemy skill resolves before the victim's death sequence starts, and
            // the victim is still on the board while it runs.
            if (attacked.GetCurrentLife() <= 0)
            {
                if (attacking.GetSkillTrigger() == AfterSelfKillEnemy)
                {
                    elfSkill.Excute(attackingSkillName, attackingSkillParameters,0);
                    yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());
                }

                attackedElfDead = true;
                yield return DeadAction(attacked);
            }

            // If the attacker dies in the exchange it does not advance. Otherwise it waits, 0.7
            // seconds if its target died and 0.3 seconds if not, then slides into (x, y) over 0.45
            // seconds.
            if (attacking.GetCurrentLife() <= 0)
            {
                attackingElfDead = true;
                yield return DeadAction(attacking);
            }
            else
            {
                if (attackedElfDead)
                {
                    yield return MainController.GetInstance().Wait(0.7f);
                }
                else
                {
                    yield return MainController.GetInstance().Wait(0.3f);
                }
               
                GameObject gridObject = checkerboard.GetGridObject(x, y);

                attacking.GetComponent<SplineWalker>().MoveLinear(attacking.gameObject, gridObject, false, 0.45f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.45f);

                audioController.PlaySound(audioController.elfPutGround);

                // The position is written after the slide and the landing sound, the same ordering
                // MoveAction uses.
                attacking.SetPosition(x, y);
            }

            // DeadAction only waits for the death animation when the dying piece has an
            // AfterSelfDead skill. Otherwise the animation runs detached, and this 0.66-second
            // pause gives it time to play before the turn moves on. A dead attacker always gets
            // the pause.
            if ((attackedElfDead && !attackedDeadTrigger) || attackingElfDead)
            {
                yield return MainController.GetInstance().Wait(0.66f);
            }

            // Holds here while any KnockOutAction on this instance is still animating.
            yield return new WaitUntil(()=>knockoutFinished);

            yield return MainController.GetInstance().Wait(0.1f);
            Debug.Log("EndAction punch");
            yield return EndAction(attacking);
        }

        /// <summary>
        /// Resolves a jump over an enemy. Unlike a punch, only the jumped piece takes damage, and
        /// the attacker always lands on (x, y). The flight lasts 0.66 seconds, and the waits below,
        /// 0.15 + 0.08 + 0.15 + 0.15 + 0.15 = 0.68 seconds, place the impact mid-flight and write
        /// the position just after landing.
        /// </summary>
        public IEnumerator JumpAction(Elf attacking, int x, int y, Elf attacked)
        {
            Team team = attacking.GetTeam();
            int elfIndex = attacking.GetIndex();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
            ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();
        
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, elfIndex);

            attacking.PlayJumpAnimation();

            GameObject gridObject = checkerboard.GetGridObject(x, y);
            attacking.GetComponent<SplineWalker>().MoveLinear(attacking.gameObject, gridObject, false, 0.66f, SplineWalkerMode.Once);

            yield return MainController.GetInstance().Wait(0.15f);

            attacking.SetToTop();

            yield return MainController.GetInstance().Wait(0.08f);

            // Damage is computed from the attacker's Attack before any effect plays. The jumped
            // piece receives it after the impact sound.
            int damage = GetDamage(attacking, attacked, true);

            GameObject attackTargetEffect = EffectController.GetInstance().GetEffect("AttackTargetEffect001");
            PositionTool.GetInstance().SetPositionA2B(attackTargetEffect, attacked.gameObject);

            AudioController audioController = AudioController.GetInstance();
            audioController.PlaySound(audioController.elfAttack);

            yield return MainController.GetInstance().Wait(0.15f);

            attacked.GainDamage(damage);
            attacked.RefreshLife();

            yield return MainController.GetInstance().Wait(0.15f);

            audioController.PlaySound(audioController.elfPutGround);

            yield return MainController.GetInstance().Wait(0.15f);

            // The landing cell is written before the AfterSelfAttack skill runs, so that skill
            // sees the attacker at its new position.
            attacking.SetPosition(x, y);

            string attackingSkillName = attacking.GetSkillFuncName();
            GameObject[] attackingSkillParameters = new GameObject[2] { attacking.gameObject, attacked.gameObject };

            if (attacking.GetSkillTrigger() == AfterSelfAttack)
            {
                elfSkill.Excute(attackingSkillName, attackingSkillParameters, 0);
                yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());
            }

            yield return MainController.GetInstance().Wait(0.1f);

            // As in PunchAction, the jumped piece is knocked out before its life is checked, and
            // its AfterSelfDead trigger is captured before it can be destroyed.
            attacked.KnockOut();
            Object.Destroy(attackTargetEffect);

            bool attackedIsDead = false;
            bool attackedIsDeadTrigger = false;

            if (attacked.GetSkillTrigger() == AfterSelfDead)
            {
                attackedIsDeadTrigger = true;
            }

            // The kill skill resolves first, then a 0.1-second pause, then the death sequence of
            // the jumped piece.
            if (attacked.GetCurrentLife()<=0)
            {
                if (attacking.GetSkillTrigger() == AfterSelfKillEnemy)
                {
                    elfSkill.Excute(attackingSkillName, attackingSkillParameters,0);
                    yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());

                }

                attackedIsDead = true;
                yield return MainController.GetInstance().Wait(0.1f);
                yield return DeadAction(attacked);
            }

            // This adds the 0.66-second pause only when the death animation was started detached,
            // that is, when the dead piece has no AfterSelfDead skill.
            if (attackedIsDead && !attackedIsDeadTrigger)
            {
                yield return MainController.GetInstance().Wait(0.66f);
            }

            yield return new WaitUntil(() => knockoutFinished);

            yield return MainController.GetInstance().Wait(0.1f);
            Debug.Log("EndAction jump");
            yield return EndAction(attacking);
        }

        /// <summary>
        /// Knocks out a living piece. A king is sent back to its base cell, and any other piece
        /// goes into an empty deck slot. A piece with no life left returns at once and leaves
        /// knockoutFinished untouched.
        /// </summary>
        public IEnumerator KnockOutAction(Elf target)
        {
            if (target.GetCurrentLife() <= 0)
            {
                yield break;
            }

            // This clears the flag that PunchAction and JumpAction wait on, and it is restored
            // after the nested animation finishes.
            knockoutFinished = false;

            if (target.IsKing())
            {
                yield return KingKnockOutEffect(target);
            }else 
            {
                yield return PutElfToDeckAction(target);
            }

            knockoutFinished = true;
        }

        /// <summary>
        /// Returns a knocked-out king to its team's base cell, the middle column of row 0 for Blue
        /// and of the last row for Red. Any team other than Blue is treated as Red here.
        /// </summary>
        public IEnumerator KingKnockOutEffect(Elf king)
        {
            if (king.GetCurrentLife() <= 0)
            {
                yield break;
            }

            Team team = king.GetTeam();
        
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();

            PositionData currentKingPos = king.GetPosition();
            // True when the king was already standing on its own base cell when knocked out. That
            // case plays a longer spirit animation but still ends on the same cell.
            bool isKnockOutOnBase = false;
            RestDeckMenu deckMenu;
            Grid baseKingGrid;

            if (team == Team.Blue)
            {
                deckMenu = MainController.GetInstance().battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>();
                baseKingGrid = checkerboard.GetGridObject(Config.MiddleBattleBoardColumnIndex, 0).GetComponent<Grid>();

                if (currentKingPos.x == Config.MiddleBattleBoardColumnIndex && currentKingPos.y == 0)
                {
                    isKnockOutOnBase = true;
                }
            }
            else
            {
                deckMenu = MainController.GetInstance().battleMenu.redDeckMenu.GetComponent<RestDeckMenu>();
                baseKingGrid = checkerboard.GetGridObject(Config.MiddleBattleBoardColumnIndex, Config.MaxBattleBoardRowIndex).GetComponent<Grid>();

                if (currentKingPos.x == Config.MiddleBattleBoardColumnIndex && currentKingPos.y == Config.MaxBattleBoardRowIndex)
                {
                    isKnockOutOnBase = true;
                }
            }
      
            GameObject kingEffect = EffectController.GetInstance().GetEffect("KingSpiritEffect001");
            PositionTool.GetInstance().SetPositionA2B(kingEffect, king.gameObject);

            // The king is hidden while its spirit effect travels and is shown again once it has
            // been placed on the base cell.
            king.SetAlpha(0);

            // On the base cell the spirit sweeps from the king to deck slot 0, across to slot 3,
            // back to slot 0, to slot 3 again, and then back to the king. That is five 0.5-second
            // legs, with waits after the first four.
            if (isKnockOutOnBase)
            {
                GameObject firstDeckObj = deckMenu.GetDeckByIndex(0);
                GameObject endDeckObj = deckMenu.GetDeckByIndex(3);

                kingEffect.GetComponent<SplineWalker>().MoveLinear(king.gameObject, firstDeckObj, true, 0.5f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.5f);

                kingEffect.GetComponent<SplineWalker>().MoveLinear(firstDeckObj, endDeckObj, true, 0.5f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.5f);

                kingEffect.GetComponent<SplineWalker>().MoveLinear(endDeckObj, firstDeckObj, true, 0.5f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.5f);

                kingEffect.GetComponent<SplineWalker>().MoveLinear(firstDeckObj, endDeckObj, true, 0.5f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.5f);

                kingEffect.GetComponent<SplineWalker>().MoveLinear(endDeckObj, king.gameObject, true, 0.5f, SplineWalkerMode.Once);
            }
            else
            {
                // Off the base cell the spirit flies directly to the base cell in one 0.5-second
                // leg.
                kingEffect.GetComponent<SplineWalker>().MoveLinear(king.gameObject, baseKingGrid.gameObject, true, 0.5f, SplineWalkerMode.Once);
            }
        
            yield return MainController.GetInstance().Wait(0.3f);
        
            // The king is moved to the base cell in both cases, 0.3 seconds into the last spirit
            // leg.
            king.SetPosition(baseKingGrid.x, baseKingGrid.y);

            yield return MainController.GetInstance().Wait(0.2f);

            king.SetAlpha(1);
            // This clears the knocked-out state after the king has been moved to the base.
            king.SetKnockOut(false);
            Object.Destroy(kingEffect);
        }

        /// <summary>
        /// Sends a living, non-king piece into the first empty slot of its own team's deck and
        /// records the slot in the battle data. It returns without any change when the team is
        /// neither Blue nor Red, or when the deck has no empty slot.
        /// </summary>
        public IEnumerator PutElfToDeckAction(Elf target)
        {
            if (target.GetCurrentLife() <= 0)
            {
                yield break;
            }

            Team team = target.GetTeam();
            int elfIndex = target.GetIndex();

            RestDeckMenu deckMenu;

            if (team == Team.Blue)
            {
                deckMenu = MainController.GetInstance().battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>();
            }else if (team == Team.Red)
            {
                deckMenu = MainController.GetInstance().battleMenu.redDeckMenu.GetComponent<RestDeckMenu>();
            }
            else
            {
                yield break;
            }
                

            GameObject deckObj = deckMenu.GetEmptyDeck();

            if (deckObj == null)
            {
                yield break;
            }

            string spiritName;

            // Blue and Red use different spirit effects for the flight to the deck.
            if (team == Team.Blue)
            {
                spiritName = "SpiritEffect001";
            }
            else
            {
                spiritName = "SpiritEffect002";
            }

            GameObject spiritEffect = EffectController.GetInstance().GetEffect(spiritName);
            PositionTool.GetInstance().SetPositionA2B(spiritEffect, target.gameObject);

            spiritEffect.GetComponent<SplineWalker>().MoveLinear(target.gameObject, deckObj, true, 0.5f, SplineWalkerMode.Once);

            // The piece is hidden while the spirit flies. After 0.3 seconds it is parented into
            // the deck slot and then made visible again.
            target.SetAlpha(0);
        
            yield return MainController.GetInstance().Wait(0.3f);

            deckObj.GetComponent<RestDeck>().PutElf(target.gameObject);

            // The slot's sibling index is stored as the deck position of the knocked-out piece.
            // For example, the third slot under the deck menu is stored as 2.
            BattleElfDataController.GetInstance().SetElfKnockOut(team, elfIndex, deckObj.transform.GetSiblingIndex());

            yield return MainController.GetInstance().Wait(0.2f);

            target.SetAlpha(1);
            Object.Destroy(spiritEffect);
        }

        /// <summary>
        /// Starts a piece's death. If the piece has an AfterSelfDead skill, that skill runs with
        /// parameters (self, null) and this coroutine then waits for the whole DeadEffect.
        /// Otherwise DeadEffect is started as a separate coroutine on MainController and this
        /// method returns at once. Callers therefore add their own fixed wait in that case.
        /// </summary>
        public IEnumerator DeadAction(Elf target)
        {
            // This guards against a piece that has already been destroyed, for example by an
            // earlier death in the same action.
            if (target==null || target.gameObject == null)
            {
                yield break;
            }

            if (target.GetSkillTrigger() == AfterSelfDead)
            {
                ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;
            
                string skillName = target.GetSkillFuncName();
                GameObject[] parameters = new GameObject[2] { target.gameObject, null };
            
                elfSkill.Excute(skillName, parameters, 0);
                yield return new WaitUntil(()=>elfSkill.IsSkillLunachFinished());
                yield return DeadEffect(target);
            }
            else
            {
                MainController.GetInstance().StartCoroutine(DeadEffect(target));
            }
        }

        /// <summary>
        /// The same as DeadAction, except that the AfterSelfDead skill runs on a newly constructed
        /// ElfSkill instead of the battle menu's shared one. Completion is then polled on that new
        /// instance.
        /// </summary>
        public IEnumerator DeadActionWithNewSkillProcess(Elf target)
        {
            if (target == null || target.gameObject == null)
            {
                yield break;
            }

            if (target.GetSkillTrigger() == AfterSelfDead)
            {
                ElfSkill elfSkill = new ElfSkill();
                string skillName = target.GetSkillFuncName();
                GameObject[] parameters = new GameObject[2] { target.gameObject, null };

                elfSkill.Excute(skillName, parameters, 0);
                yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());
                yield return DeadEffect(target);
            }
            else
            {
                MainController.GetInstance().StartCoroutine(DeadEffect(target));
            }
        }

        /// <summary>
        /// Removes a dead piece. It marks the piece dead in the battle data, waits one
        /// end-of-frame, and destroys the game object. A visible piece first plays its death
        /// animation and leaves a ghost on its grid cell.
        /// </summary>
        public IEnumerator DeadEffect(Elf target)
        {
            if (target == null || target.gameObject == null)
            {
                yield break;
            }

            Team team = target.GetTeam();
            int elfIndex = target.GetIndex();

            // A fully transparent piece, for example one hidden mid-effect, skips the animation,
            // the sound and the ghost, and is removed straight away.
            if (target.GetAlpha() == 0)
            {
                BattleElfDataController.GetInstance().SetElfDead(team, elfIndex);
                yield return new WaitForEndOfFrame();
                Object.Destroy(target.gameObject);
                yield break;
            }

            target.PlayDeadAnimation();

            float deadAnimationTime = target.GetDeadAnimationTime();

            AudioController audioController = AudioController.GetInstance();
            audioController.PlaySound(audioController.elfDeath);

            yield return MainController.GetInstance().Wait(deadAnimationTime);

            GhostGroup ghostGroup = MainController.GetInstance().battleMenu.ghostGroup.GetComponent<GhostGroup>();
            // The ghost cell is read from the battle data before SetElfDead is called, not from
            // the piece object.
            PositionData position = BattleElfDataController.GetInstance().GetElfPositionByIndex(team, elfIndex);

            ghostGroup.ShowGhostOnGrid(position.x, position.y);

            // The data record is marked dead before the object is destroyed, and the end-of-frame
            // wait separates the two steps.
            BattleElfDataController.GetInstance().SetElfDead(team, elfIndex);
            yield return new WaitForEndOfFrame();
            Object.Destroy(target.gameObject);
        }

        /// <summary>
        /// Returns a stored piece from a deck slot to cell (x, y), then ends the turn directly
        /// through NextRound. It does not go through EndAction, so no touchdown check is made. The
        /// slot is emptied and the turn passes even when the slot held no piece.
        /// </summary>
        public IEnumerator PopElfAction(RestDeck deck, int x, int y)
        {
            GameObject storedElfObj = deck.GetStoredElf();
            // The pending pop preview and the board highlights are cleared before any animation
            // starts.
            deck.ClearPrePopPosition();
            MainController.GetInstance().battleMenu.CleanCheckerboard();
        

            if (storedElfObj != null )
            {
                Elf storedElf = storedElfObj.GetComponent<Elf>();

                storedElf.SetToTop();

                yield return MainController.GetInstance().Wait(0.1f);

                // The go-back state is recorded in the battle data before the flight, and the
                // piece records the return on itself.
                BattleElfDataController.GetInstance().SetElfGoBack(storedElf.GetTeam(), storedElf.GetIndex());
                storedElf.RecordReturn();

                Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
                ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();

                GameObject gridObj = checkerboard.GetGridObject(x, y);
              
                storedElf.PlayJumpAnimation();
                // Restores unit scale on the piece before it leaves the deck slot.
                storedElfObj.transform.localScale = new Vector3(1, 1, 1);

                // The flight starts from the deck slot and lasts 0.66 seconds. The cell is written
                // only after the wait and the landing sound.
                storedElfObj.GetComponent<SplineWalker>().MoveLinear(deck.gameObject, gridObj, false, 0.66f, SplineWalkerMode.Once);

                yield return MainController.GetInstance().Wait(0.66f);

                AudioController audioController = AudioController.GetInstance();
                audioController.PlaySound(audioController.elfPutGround);

                storedElfObj.GetComponent<Elf>().SetPosition(x, y);

                // An AfterSelfReturn skill runs on the landing cell with parameters (self, null),
                // and the turn does not pass until it finishes.
                if (storedElf.GetSkillTrigger() == AfterSelfReturn)
                {
                    ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;

                    string skillName = storedElf.GetSkillFuncName();
                    GameObject[] parameters = new GameObject[2] { storedElf.gameObject, null };

                    elfSkill.Excute(skillName, parameters, 0);
                    yield return new WaitUntil(() => elfSkill.IsSkillLunachFinished());
                }
                           
            }

            deck.SetEmpty();
            yield return MainController.GetInstance().Wait(0.1f);
            yield return NextRound();
        }

        /// <summary>
        /// Runs after a jump to decide whether the same piece may keep jumping. If any further jump
        /// exists, the piece stays selected in combo mode and the turn does not end. Otherwise it
        /// falls through to EndAction.
        /// </summary>
        public IEnumerator EndJumpAction(Elf elf)
        {
            ElfMoveRange elfMoveRange = MainController.GetInstance().battleMenu.elfMoveRange;
            List<PositionData> jumpRange = elfMoveRange.GetJumpRange(elf);

            RestDeckMenu blueDeckMenu = MainController.GetInstance().battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>();

            ChessBattleScene.RoundMenu.RoundMenuController roundMenu = MainController.GetInstance().roundMenu;

            // A non-empty jump range keeps the turn open. For a Blue turn, the buttons are
            // reopened and the deck slots are disabled, so the player can only continue the combo.
            if (jumpRange.Count>0)
            {
                elf.SetSelect();
                
                float touchTime = elf.GetTouchAnimationTime();

                elf.PlayTouchAnimation();

                yield return MainController.GetInstance().Wait(touchTime);

                if (roundMenu.GetCurrentRoundTeam() == Team.Blue)
                {
                    MainController.GetInstance().battleMenu.OpenAllButton();
                    blueDeckMenu.DisableAllDeck();
                }

                // Combo mode is set and the new jump targets are shown after the touch animation
                // has finished.
                elf.SetComboJumpAttacking(true);
                elf.ShowJumpRange();
            }
            else
            {
                // No further jump exists. For a Blue turn the deck slots are enabled again before
                // the turn ends.
                if (roundMenu.GetCurrentRoundTeam() == Team.Blue)
                {
                    blueDeckMenu.EnableAllDeck();
                }

                yield return EndAction(elf);
            }

        }

        /// <summary>
        /// Finishes a piece's action. A missing, dead or non-touchdown piece simply passes the
        /// turn. A piece on the touchdown row records the touchdown, may run its AfterSelfTouchdown
        /// skill, and is then teleported. A king returns to its own base and may strike the enemy
        /// king. Any other piece strikes a random enemy and goes into an empty deck slot. Every
        /// path ends by yielding NextRound.
        /// </summary>
        public IEnumerator EndAction(Elf elf)
        {
            Debug.Log("EndAction");
            ElfGroup elfGroup= MainController.GetInstance().battleMenu.GetElfGroup();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();

            // A piece that died during the action still passes the turn here, so callers can call
            // EndAction unconditionally.
            if (elf==null || elf.gameObject == null || elf.GetCurrentLife()<=0)
            {
                yield return NextRound();
                yield break;
            }

            if (!IsTouchdown(elf))
            {
                yield return NextRound();
                yield break;
            }

            Team team = elf.GetTeam();
            int elfIndex = elf.GetIndex();

            // The touchdown is recorded before the skill runs and before the piece leaves the row.
            elf.RecordTouchdown();

            if (elf.GetSkillTrigger() == AfterSelfTouchdown)
            {
                ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;

                string skillName = elf.GetSkillFuncName();
                GameObject[] parameters = new GameObject[2] { elf.gameObject, null };

                elfSkill.Excute(skillName, parameters,0);
                yield return new WaitUntil(()=>elfSkill.IsSkillLunachFinished());
                yield return MainController.GetInstance().Wait(0.1f);
            }

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;

            // The enhance effect plays for 0.35 seconds and is destroyed before the transfer
            // effect is created.
            GameObject enhanceEffect = EffectController.GetInstance().GetEffect("EnhanceEffect");
            PositionTool.GetInstance().SetPositionA2B(enhanceEffect, elf.gameObject);

            yield return MainController.GetInstance().Wait(0.35f);
            Object.Destroy(enhanceEffect);

            AudioController audioController = AudioController.GetInstance();
            GameObject transferEffect = EffectController.GetInstance().GetEffect("TransferEffect");
            PositionTool.GetInstance().SetPositionA2B(transferEffect, elf.gameObject);
        
            // The king's destination is always its own base cell, the middle column of row 0 for
            // Blue and of the last row for Red.
            if (elf.IsKing())
            {
                Elf enemyKing = elfSkillRange.GetEnemyKing(elf);

                Grid kingGrid;

                if (team == Team.Blue)
                {
                    kingGrid = checkerboard.GetGridObject(Config.MiddleBattleBoardColumnIndex, 0).GetComponent<Grid>();
                }
                else
                {
                    kingGrid = checkerboard.GetGridObject(Config.MiddleBattleBoardColumnIndex, Config.MaxBattleBoardRowIndex).GetComponent<Grid>();
                }

                GameObject kingEffect = EffectController.GetInstance().GetEffect("KingSpiritEffect001");
                PositionTool.GetInstance().SetPositionA2B(kingEffect, elf.gameObject);

                // When an enemy king exists, the spirit flies from this king to the enemy king
                // over 0.3 seconds. This king is moved to its base cell, and the spirit continues
                // from the enemy king to that base.
                if (enemyKing != null)
                {
                    kingEffect.GetComponent<SplineWalker>().MoveLinear(elf.gameObject, enemyKing.gameObject, false, 0.3f, SplineWalkerMode.Once);

                    elf.SetAlpha(0);

                    audioController.PlaySound(audioController.energyBall);

                    yield return MainController.GetInstance().Wait(0.3f);

                    elf.SetPosition(kingGrid.x, kingGrid.y);
              
                    Object.Destroy(transferEffect);

                    kingEffect.GetComponent<SplineWalker>().MoveLinear(enemyKing.gameObject, kingGrid.gameObject, false, 0.3f, SplineWalkerMode.Once);

                    GameObject attackTargetEffect = EffectController.GetInstance().GetEffect("AttackTargetEffect001");
                    PositionTool.GetInstance().SetPositionA2B(attackTargetEffect, enemyKing.gameObject);
                  
                    audioController.PlaySound(audioController.elfAttack);

                    // The enemy king takes a fixed 999 damage. Its death is then decided by the
                    // life check below, which runs the death sequence and then pauses 0.66
                    // seconds.
                    enemyKing.GainDamage(999);
                    enemyKing.RefreshLife();

                    yield return MainController.GetInstance().Wait(0.3f);

                    elf.SetAlpha(1);
                    Object.Destroy(kingEffect);

                    yield return MainController.GetInstance().Wait(0.2f);

                    Object.Destroy(attackTargetEffect);

                    if (enemyKing.GetCurrentLife()<=0)
                    {
                        yield return MainController.GetInstance().Wait(0.1f);

                        yield return DeadAction(enemyKing);

                        yield return MainController.GetInstance().Wait(0.66f);
                    }

                    yield return MainController.GetInstance().Wait(0.3f);
                    yield return NextRound();
                    yield break;
                }
              
                // With no enemy king, the spirit flies straight from this king to its base cell
                // over 0.5 seconds, and the king is moved there after 0.3 seconds.
                kingEffect.GetComponent<SplineWalker>().MoveLinear(elf.gameObject, kingGrid.gameObject, true, 0.5f, SplineWalkerMode.Once);

                elf.SetAlpha(0);

                yield return MainController.GetInstance().Wait(0.3f);

                Object.Destroy(transferEffect);
                elf.SetPosition(kingGrid.x, kingGrid.y);

                yield return MainController.GetInstance().Wait(0.2f);

                elf.SetAlpha(1);
                Object.Destroy(kingEffect);
                yield return MainController.GetInstance().Wait(0.3f);

                yield return NextRound();
           
                yield break;
            }
        
            // A non-king piece needs a Blue or Red deck with an empty slot. If either is missing,
            // the turn passes and the piece stays where it is, on the touchdown row.
            RestDeckMenu deckMenu;

            if (team == Team.Blue)
            {
                deckMenu = MainController.GetInstance().battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>();
            }else if (team == Team.Red)
            {
                deckMenu = MainController.GetInstance().battleMenu.redDeckMenu.GetComponent<RestDeckMenu>();
            }
            else
            {
                yield return NextRound();
                yield break;
            }

            GameObject deckObj = deckMenu.GetEmptyDeck();

            if (deckObj == null)
            {
                yield return NextRound();
                yield break;
            }

            yield return MainController.GetInstance().Wait(0.1f);

            string spiritName = "SpiritEffect001";

            if (team == Team.Red)
            {
                spiritName = "SpiritEffect002";
            }

            // With an enemy to strike, the spirit flies to that enemy over 0.3 seconds and then on
            // to the deck slot. The enemy takes 2 damage, and this piece is parented into the slot
            // and recorded as knocked out with the slot's sibling index.
            Elf randomEnemy = elfSkillRange.GetRandomEnemy(elf);

            if (randomEnemy!=null)
            {
                GameObject spiritEffect = EffectController.GetInstance().GetEffect(spiritName);
                PositionTool.GetInstance().SetPositionA2B(spiritEffect, elf.gameObject);

                spiritEffect.GetComponent<SplineWalker>().MoveLinear(elf.gameObject, randomEnemy.gameObject, true, 0.3f, SplineWalkerMode.Once);

                elf.SetAlpha(0);
                
                audioController.PlaySound(audioController.energyBall);
              
                yield return MainController.GetInstance().Wait(0.3f);

                Object.Destroy(transferEffect);
                spiritEffect.GetComponent<SplineWalker>().MoveLinear(randomEnemy.gameObject, deckObj, false, 0.3f, SplineWalkerMode.Once);

                GameObject attackTargetEffect = EffectController.GetInstance().GetEffect("AttackTargetEffect001");
                PositionTool.GetInstance().SetPositionA2B(attackTargetEffect, randomEnemy.gameObject);
               
                audioController.PlaySound(audioController.elfAttack);

                randomEnemy.GainDamage(2);
                randomEnemy.RefreshLife();

                yield return MainController.GetInstance().Wait(0.15f);
                deckObj.GetComponent<RestDeck>().PutElf(elf.gameObject);
                BattleElfDataController.GetInstance().SetElfKnockOut(team, elfIndex, deckObj.transform.GetSiblingIndex());

                yield return MainController.GetInstance().Wait(0.15f);

                elf.SetAlpha(1);
                Object.Destroy(spiritEffect);
                Object.Destroy(attackTargetEffect);
   
                // If the enemy has an AfterSelfDead skill, DeadAction already waits for the whole
                // death effect, so no extra pause is needed. Otherwise the death animation runs
                // detached, and this wait of 0.66 seconds covers it.
                float waitDeadTime = 0.66f;

                if (randomEnemy.GetSkillTrigger() == AfterSelfDead)
                {
                    waitDeadTime = 0;
                }

                if (randomEnemy.GetCurrentLife()<=0)
                {
                    yield return MainController.GetInstance().Wait(0.1f);

                    yield return DeadAction(randomEnemy);

                    yield return MainController.GetInstance().Wait(waitDeadTime);
                }

                yield return MainController.GetInstance().Wait(0.3f);

                yield return NextRound();
            }
            else
            {
                // With no enemy to strike, the spirit flies directly to the deck slot over 0.5
                // seconds, and the piece goes into the slot without dealing any damage.
                GameObject spiritEffect = EffectController.GetInstance().GetEffect(spiritName);
                PositionTool.GetInstance().SetPositionA2B(spiritEffect, elf.gameObject);
             
                spiritEffect.GetComponent<SplineWalker>().MoveLinear(elf.gameObject, deckObj, true, 0.5f, SplineWalkerMode.Once);

                elf.SetAlpha(0);
                yield return MainController.GetInstance().Wait(0.3f);

                Object.Destroy(transferEffect);
                deckObj.GetComponent<RestDeck>().PutElf(elf.gameObject);

                BattleElfDataController.GetInstance().SetElfKnockOut(team, elfIndex, deckObj.transform.GetSiblingIndex());
            
                yield return MainController.GetInstance().Wait(0.2f);

                elf.SetAlpha(1);
                Object.Destroy(spiritEffect);
                yield return MainController.GetInstance().Wait(0.3f);

                yield return NextRound();
            }
        }

        /// <summary>
        /// Passes the turn. Outside PvP modes it advances the round menu at once. In PvP it first
        /// completes a handshake with MatchController, and which handshake it uses depends on whose
        /// round is ending. The team is read before NextRound advances the round, so the branch
        /// matches the round that is finishing.
        /// </summary>
        public IEnumerator NextRound()
        {
            if (!DataController.GetInstance().IsAnyPvPMode())
            {
                MainController.GetInstance().roundMenu.NextRound();
                yield break;
            }

            // After a Blue round, this waits for the opponent's launched operation to finish,
            // passing 5, then sends a reset and the WaitOpponentSendOperation state before
            // advancing.
            if (MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
            {
                yield return MatchController.GetInstance().WaitUntilOpponentLaunchOperationFinished(5);
                MatchController.GetInstance().SendResetOperation();
                MatchController.GetInstance().SendProcessState(MatchProcessState.WaitOpponentSendOperation);
                MainController.GetInstance().roundMenu.NextRound();
            }
            else
            {
                // After any other round, this waits for the opponent's reset, passing 5, then
                // sends the LocalRoundBegin state before advancing.
                yield return MatchController.GetInstance().WaitUntilOpponentResetOperation(5);
                MatchController.GetInstance().SendProcessState(MatchProcessState.LocalRoundBegin);
                MainController.GetInstance().roundMenu.NextRound();
            }
        }

        /// <summary>
        /// A legal step goes exactly one row forward, with row +1 for Blue and -1 for Red, shifts
        /// at most one column, and ends on an empty valid cell. The piece must also be alive and
        /// not knocked out. For example, a Blue piece at (2,3) may step to (1,4), (2,4) or (3,4) if
        /// the cell is free.
        /// </summary>
        public bool IsElfMoveOpValid(Elf elf, PositionData pos)
        {
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Team team = elf.GetTeam();

            PositionData elfPosition = elf.GetPosition();

            if (!checkerboard.IsValidGrid(pos.x,pos.y))
            {
                return false;
            }

            if (elf.GetIsKnockOut())
            {
                return false;
            }

            if (elf.GetCurrentLife()<=0)
            {
                return false;
            }

            if (team == Team.Red)
            {
                if (elfPosition.y - pos.y != 1)
                {
                    return false;
                }
            }
            else
            {
                if ((elfPosition.y - pos.y != -1))
                {
                    return false;
                }
            }

            if (Mathf.Abs(elfPosition.x-pos.x)>1)
            {
                return false;
            }

            if (elfGroup.GetElfByPosition(pos.x,pos.y)!=null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A legal jump goes exactly two rows forward, with a column offset of 0 or 2 and no other
        /// value, and ends on an empty valid cell. The cell it passes over must hold a living enemy
        /// that is not knocked out. For example, a Blue piece at (2,1) may jump to (2,3) over
        /// (2,2), or to (4,3) over (3,2).
        /// </summary>
        public bool IsElfJumpOpValid(Elf elf, PositionData pos)
        {
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Team team = elf.GetTeam();

            PositionData elfPosition = elf.GetPosition();

            if (!checkerboard.IsValidGrid(pos.x, pos.y))
            {
                return false;
            }

            if (elf.GetIsKnockOut())
            {
                return false;
            }

            if (elf.GetCurrentLife()<=0)
            {
                return false;
            }

            if (team == Team.Red)
            {
                if (elfPosition.y - pos.y != 2)
                {
                    return false;
                }
            }
            else
            {
                if ((elfPosition.y - pos.y != -2))
                {
                    return false;
                }
            }

            // A column offset of 1 is rejected because the midpoint would fall between columns. An
            // offset above 2 is rejected as out of reach.
            if (Mathf.Abs(elfPosition.x - pos.x) > 2 || Mathf.Abs(elfPosition.x - pos.x)==1)
            {
                return false;
            }

            if (elfGroup.GetElfByPosition(pos.x, pos.y) != null)
            {
                return false;
            }

            // Integer halves give the jumped cell. With an offset of 0 or 2 on both axes the
            // result is always a whole cell, for example (2+4)/2 = 3 and (1+3)/2 = 2.
            int middleX = (elfPosition.x + pos.x) / 2;
            int middleY = (elfPosition.y + pos.y) / 2;

            PositionData jumpedPosition = new PositionData(middleX, middleY);

            if (!checkerboard.IsValidGrid(jumpedPosition.x,jumpedPosition.y))
            {
                return false;
            }

            GameObject jumpedObj = elfGroup.GetElfByPosition(jumpedPosition.x, jumpedPosition.y);

            if (jumpedObj == null)
            {
                return false;
            }

            // Pieces cannot jump over their own team.
            if (jumpedObj.GetComponent<Elf>().GetTeam()==team)
            {
                return false;
            }

            if (jumpedObj.GetComponent<Elf>().GetIsKnockOut())
            {
                return false;
            }

            if (jumpedObj.GetComponent<Elf>().GetCurrentLife()<=0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether a knocked-out, still-living piece may return from the deck to cell pos.
        /// The cell must be valid and empty, and it must lie in the team's two home rows. The
        /// king's base cell is excluded.
        /// </summary>
        public bool IsElfGoBackOpValid(Elf elf, PositionData pos)
        {
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Team team = elf.GetTeam();

            if (!checkerboard.IsValidGrid(pos.x, pos.y))
            {
                return false;
            }

            // Only knocked-out pieces can go back. A piece on the board fails this check.
            if (!elf.GetIsKnockOut())
            {
                return false;
            }

            if (elf.GetCurrentLife()<=0)
            {
                return false;
            }

            // Red may return only to rows 5 or 6, except the middle column of the last row index,
            // which is Red's king base in KingKnockOutEffect.
            if (team == Team.Red)
            {
                if (pos.y != 5 && pos.y!=6)
                {
                    return false;
                }

                if (pos.y==Config.MaxBattleBoardRowIndex && pos.x==Config.MiddleBattleBoardColumnIndex)
                {
                    return false;
                }
            }
            else
            {
                // Blue may return only to rows 0 or 1, except the middle column of row 0, which is
                // Blue's king base.
                if (pos.y != 0 && pos.y != 1)
                {
                    return false;
                }

                if (pos.y == 0 && pos.x == Config.MiddleBattleBoardColumnIndex)
                {
                    return false;
                }
            }

            if (elfGroup.GetElfByPosition(pos.x, pos.y) != null)
            {
                return false;
            }

            return true;
        }
    }
}
