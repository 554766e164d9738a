/*
 * Runs the turn cycle of a battle: it opens the first round, moves to the next round, works out
 * which team acts, and plays turn banners before it hands control to the player, the AI or the
 * network opponent. StartRound and NextRound read round and mode state from DataController and
 * advance the counter with SetNextRound. They then run ShowBlueTurn or ShowRedTurn as coroutines
 * on MainController, because this class is not a component. A turn coroutine that finds no
 * operable elf calls NextRound again. In a real PvP match, ShowRedTurn waits for the opponent's
 * operation, replays it through LaunchRedTeamOperation, and reports the result through
 * LaunchRedTeamOperationOver.
 */
using Base;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Datacache;
using Common.Stage;
using Common.Network;
using PrepareScene;
using Common.Tool;
using ChessBattleScene.BattleMenu;

namespace ChessBattleScene.RoundMenu
{
    [System.Serializable]
    public class RoundMenuController
    {
        /// <summary>
        /// Holds the Animator that plays the Normal, BlueTurn, RedTurn and NoOperableAlert states
        /// used below.
        /// </summary>
        public GameObject self;

        // Use this for initialization
        public RoundMenuController()
        {

        }

        /// <summary>
        /// Cross-fades with zero duration and then calls Update(0) so the Animator shows the Normal
        /// state at once, not on the next frame, and the next Play starts from a clean state.
        /// </summary>
        public void ResetAnimation()
        {
            self.GetComponent<Animator>().CrossFade("Normal", 0.0f);
            self.GetComponent<Animator>().Update(0.0f);
        }

        /// <summary>
        /// Closes the buttons first so the player cannot act while the banner plays. When the
        /// computer may not move, the round counter is left alone and the blue turn is always
        /// shown. Otherwise a stored round of 0 is advanced once, and the game-over check runs
        /// before any turn coroutine starts.
        /// </summary>
        public void StartRound()
        {
            MainController mainController = MainController.GetInstance();
            mainController.battleMenu.CloseAllButton();

            //是否開啟新手引導
            if(DataController.GetInstance().IsStageAutoShowTip())
            {
                // The hint overlay is only shown here. The round continues without waiting for it.
                mainController.hintMenu.DisplayBlock();
                mainController.hintMenu.ShowIn();
            }
            if (!DataController.GetInstance().IsAllowComputerMove())
            {
                mainController.StartCoroutine(ShowBlueTurn());
            }
            else
            {
                int roundNumber = DataController.GetInstance().GetCurrentRound();
                if (roundNumber == 0)
                {
                    // A stored round of 0 is never played as a turn. The first turn is taken from
                    // whatever round SetNextRound produces.
                    DataController.GetInstance().SetNextRound();
                }
                if (mainController.battleMenu.CheckGameOver())
                {
                    return;
                }

                if (GetCurrentRoundTeam() == Team.Blue)
                {
                    mainController.StartCoroutine(ShowBlueTurn());
                }
                else
                {
                    mainController.StartCoroutine(ShowRedTurn());
                }
            }
        }

        /// <summary>
        /// The board is cleared and the buttons are closed before the game-over check, so they stay
        /// that way once the game ends. With no computer moves, the round is not advanced: blue's
        /// operable elves are recalculated and the buttons reopen with no banner. Otherwise
        /// per-turn elf state is reset, the round advances, and the matching turn coroutine starts.
        /// </summary>
        public void NextRound()
        {

            MainController mainController = MainController.GetInstance();
            mainController.battleMenu.CloseAllButton();
            mainController.battleMenu.CleanCheckerboard();

            if (mainController.battleMenu.CheckGameOver())
            {
                return;
            }

            ElfGroup elfGroup = mainController.battleMenu.elfGroup.GetComponent<ElfGroup>();


            if (!DataController.GetInstance().IsAllowComputerMove())
            {
                elfGroup.ShowRedTeamNormalEffect();
                elfGroup.CalculateBlueTeamOperableElf();
                elfGroup.ShowBlueTeamElfEffectByOperable();
                mainController.battleMenu.OpenAllButton();

            }
            else
            {
                // These four calls run once per call of NextRound, so buff time drops on every
                // team turn, not once per full blue-and-red cycle.
                elfGroup.CloseAllElfOperteRight();
                elfGroup.ResetBlueTeamElfEffectToOperable();
                elfGroup.CancelAllElfComboAttack();
                elfGroup.DecreaseAllElfBuffTime();

                DataController.GetInstance().SetNextRound();
                if (GetCurrentRoundTeam() == Team.Blue)
                {
                    mainController.StartCoroutine(ShowBlueTurn());
                }
                else
                {
                    mainController.StartCoroutine(ShowRedTurn());
                }
            }
        }

        /// <summary>
        /// Picks the team by the parity of the round. Blue going first gives an offset of 1, so
        /// round 1 gives 1 % 2 == 1 and is Blue, and round 2 is Red. Red going first gives an
        /// offset of 0, so round 1 is Red and round 2 is Blue. In PvE the parity only counts when
        /// the stage lets the computer move. Otherwise the result is always Blue.
        /// </summary>
        public Team GetCurrentRoundTeam()
        {
            int currentRound = DataController.GetInstance().GetCurrentRound();
            Team firstTeam = DataController.GetInstance().GetFirstTeam();

            int firstTeamOffsetRound = 1;
            if (firstTeam == Team.Red)
            {
                firstTeamOffsetRound = 0;
            }

            Team currentTeam = Team.Blue;
            if (currentRound % 2 == firstTeamOffsetRound)
            {
                currentTeam = Team.Blue;
            }
            else
            {
                currentTeam = Team.Red;
            }

            //如果是任一PvP模式就傳目前回合隊伍
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                return currentTeam;
            }

            // Reached only outside PvP, so the current stage's data decides whether red takes
            // turns of its own.
            StageData stageData = DataController.GetInstance().GetCurrentStageData();

            //PvE模式且敵方非自動，永遠代表藍隊
            if (stageData.computerCanMove)
            {
                return currentTeam;
            }
            else
            {
                return Team.Blue;
            }
        }

        /// <summary>
        /// Waits before it shows the banner. On rounds other than 1 it waits another 0.3 instead of
        /// playing the animation. After that it refreshes the elf effects, skips the turn if blue
        /// has nothing operable, sets the timers in timed modes, and opens the buttons last so
        /// input is allowed only after everything is set up.
        /// </summary>
        private IEnumerator ShowBlueTurn()
        {
            MainController mainController = MainController.GetInstance();
            ElfGroup elfGroup = mainController.battleMenu.GetElfGroup();

            yield return mainController.Wait(0.3f);
            //是回合一才放動畫，回合二並不會真正進入新回合(把回合一動畫延續到回合二)
            if (DataController.GetInstance().GetCurrentRound() == 1)
            {
                AudioController audio = AudioController.GetInstance();
                audio.PlaySound(AudioController.GetInstance().blueTeamRound);

                self.GetComponent<Animator>().Play("BlueTurn");
                float blueTurnTime = AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "BlueTurn");
                yield return mainController.Wait(blueTurnTime);
                // Puts the banner back to Normal so that a later Play of BlueTurn or
                // NoOperableAlert starts from its beginning.
                ResetAnimation();
            }
            else
            {
                yield return mainController.Wait(0.3f);
            }

            elfGroup.ShowRedTeamNormalEffect();
            elfGroup.CalculateBlueTeamOperableElf();
            elfGroup.ShowBlueTeamElfEffectByOperable(); 

            //如果沒有精靈可以移動就跳過這回合
            if (elfGroup.IsNoBlueTeamElfOperable())
            {
                Debug.Log("blue NoOperableAlert");
                self.GetComponent<Animator>().Play("NoOperableAlert");
                float alertTime = AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "NoOperableAlert");
                yield return mainController.Wait(alertTime);
                // NextRound may start another turn coroutine. The yield break stops this one from
                // also opening the buttons and starting the timers.
                NextRound();
                yield break;
            }

            // In both PvP and simulated PvP, blue's timer restarts and red's is reset but held
            // still, so only the side to move counts down.
            if (DataController.GetInstance().IsAnyPvPMode())
            {

                GameObject blueTimer = mainController.battleMenu.blueRoundTimer;
                blueTimer.GetComponent<RoundTimer>().Reset();
                blueTimer.GetComponent<RoundTimer>().StartCount();

                GameObject redTimer = mainController.battleMenu.redRoundTimer;
                redTimer.GetComponent<RoundTimer>().Reset();
                redTimer.GetComponent<RoundTimer>().StopCount();
            }
            else if (DataController.GetInstance().IsPvESimulatePvPMode())
            {
                GameObject blueTimer = mainController.battleMenu.blueRoundTimer;
                blueTimer.GetComponent<RoundTimer>().Reset();
                blueTimer.GetComponent<RoundTimer>().StartCount();

                GameObject redTimer = mainController.battleMenu.redRoundTimer;
                redTimer.GetComponent<RoundTimer>().Reset();
                redTimer.GetComponent<RoundTimer>().StopCount();
            }

            mainController.battleMenu.OpenAllButton();
        }

        /// <summary>
        /// Dims blue into its waiting effect before any delay, so the change of turn shows at once.
        /// After the banner it sends the turn one of three ways: to the local AI in PvE, to a
        /// delayed AI or the network opponent in PvP, or, in any other case, straight to NextRound.
        /// </summary>
        private IEnumerator ShowRedTurn()
        {
            MainController mainController = MainController.GetInstance();
            ElfGroup elfGroup = mainController.battleMenu.GetElfGroup();
            elfGroup.ShowBlueTeamWaitForRedTeamEffect();

            yield return mainController.Wait(0.3f);

            //是回合一才放動畫，回合二並不會真正進入新回合(把回合一動畫延續到回合二)
            if (DataController.GetInstance().GetCurrentRound() == 1)
            {
                AudioController audio = AudioController.GetInstance();
                audio.PlaySound(AudioController.GetInstance().redTeamRound);
                self.GetComponent<Animator>().Play("RedTurn");
                float redTurnTime = AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "RedTurn");
                yield return mainController.Wait(redTurnTime);
                ResetAnimation();
            }
            else
            {
                yield return mainController.Wait(0.3f);
            }

            elfGroup.CalculateRedTeamOperableElf();
            elfGroup.ShowRedTeamElfEffectByOperable();

            //如果沒有精靈可以移動就跳過這回合
            if (elfGroup.IsNoRedTeamElfOperable())
            {
                Debug.Log("red NoOperableAlert");
                self.GetComponent<Animator>().Play("NoOperableAlert");
                float alertTime = AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "NoOperableAlert");
                yield return mainController.Wait(alertTime);
                NextRound();
                yield break;
            }

            // PvE with computer moves: the buttons reopen, and in simulated PvP only red's timer
            // runs. Then the AI plays red directly within this frame's flow.
            if (!DataController.GetInstance().IsAnyPvPMode() && DataController.GetInstance().IsAllowComputerMove())
            {
                mainController.battleMenu.OpenAllButton();

                if( DataController.GetInstance().IsPvESimulatePvPMode() )
                {
                    GameObject blueTimer = mainController.battleMenu.blueRoundTimer;
                    blueTimer.GetComponent<RoundTimer>().Reset();
                    blueTimer.GetComponent<RoundTimer>().StopCount();

                    GameObject redTimer = mainController.battleMenu.redRoundTimer;
                    redTimer.GetComponent<RoundTimer>().Reset();
                    redTimer.GetComponent<RoundTimer>().StartCount();
                }

                    Debug.Log("RunAI");
                mainController.battleMenu.aiController.RunAI(Team.Red, false);
            }
            else if (DataController.GetInstance().IsAnyPvPMode())
            {

                GameObject redTimer = mainController.battleMenu.redRoundTimer;
                redTimer.GetComponent<RoundTimer>().Reset();
                redTimer.GetComponent<RoundTimer>().StartCount();

                GameObject blueTimer = mainController.battleMenu.blueRoundTimer;
                blueTimer.GetComponent<RoundTimer>().Reset();
                blueTimer.GetComponent<RoundTimer>().StopCount();

                mainController.battleMenu.OpenAllButton();

                // In fake PvP the AI plays red after a random delay capped by maxDelay. For
                // example, round 26 raises the cap from 3.0 to 6.0. A user Elo above 210 passes
                // false as the second argument, and 210 or lower passes true.
                if ( DataController.GetInstance().IsFakePvPMode() )
                {
                    Debug.Log( "Run Fake AI" );

                    var aiController = mainController.battleMenu.aiController;

                    float maxDelay = 3.0f;
                    if( DataController.GetInstance().GetCurrentRound() > 25 )
                    {
                        maxDelay = 6.0f;
                    }
                    if( DataController.GetInstance().GetUserElo() > 210 )
                    {
                        mainController.StartCoroutine( aiController.RunAIWithRandomDelay( Team.Red, false, maxDelay ) );
                    }
                    else
                    {
                        mainController.StartCoroutine( aiController.RunAIWithRandomDelay( Team.Red, true, maxDelay ) );
                    }

                    // Ends here so a fake match never waits on MatchController for an opponent
                    // operation.
                    yield break;
                }

                // Blocks this coroutine until the opponent's operation arrives, then replays it
                // and only after that reports the replay as finished.
                yield return MatchController.GetInstance().WaitUntilOpponentSendOperation(30);
                Debug.Log("LaunchRedTeamOperation");
                yield return LaunchRedTeamOperation();
                Debug.Log("LaunchRedTeamOperationOver");
                yield return LaunchRedTeamOperationOver();
            }
            else
            {
                NextRound();
            }
        }

        /// <summary>
        /// Written as a coroutine so ShowRedTurn can yield on it right after the replay. It only
        /// sends WaitOpponentLaunchOperationFinished to the match.
        /// </summary>
        public IEnumerator LaunchRedTeamOperationOver()
        {
            MatchController.GetInstance().SendProcessState(MatchProcessState.WaitOpponentLaunchOperationFinished);
            yield break;
        }

        /// <summary>
        /// Replays the opponent's operation on the local board. It finds the elf by index among
        /// red's elves on the board, then in red's deck. It ends the match with an error dialog if
        /// the elf is missing, not operable or has no life left, or if the move fails validation.
        /// Otherwise it applies the action.
        /// </summary>
        public IEnumerator LaunchRedTeamOperation()
        {

            MainController mainController = MainController.GetInstance();
            MatchPlayerOperation opponentOperation = MatchController.GetInstance().GetOpponentMatchPlayerOperation();
            Checkerboard checkerboard = mainController.battleMenu.GetCheckerboard();
            ElfGroup elfgroup = mainController.battleMenu.GetElfGroup();

            List<Elf> allEnemy = elfgroup.GetAllRedTeamElf();
            int targetElfIndex = opponentOperation.elfIndex;

            Elf targetElf = null;
            for (int i = 0; i < allEnemy.Count; ++i)
            {
                if (allEnemy[i].GetIndex() == targetElfIndex)
                {
                    targetElf = allEnemy[i];
                    break;
                }
            }

            //如果在場上找不到，查找貢丸桶
            if (targetElf == null)
            {
                RestDeckMenu restDeckMenu = mainController.battleMenu.redDeckMenu.GetComponent<RestDeckMenu>();
                List<Elf> elfInDeck = restDeckMenu.GetAllElfInDeck();
                for (int i = 0; i < elfInDeck.Count; ++i)
                {
                    if (elfInDeck[i].GetIndex() == targetElfIndex)
                    {
                        targetElf = elfInDeck[i];
                        break;
                    }
                }
            }

            //如果還是找不到對應精靈或是雙方資料不一致，就人工操作結束遊戲
            if (targetElf == null || (!targetElf.IsOperable()) || targetElf.GetCurrentLife() <= 0)
            {

                // A battle score above 5 shows the victory variant of the data-error dialog, and 5
                // or less shows the cancel variant. Both then cancel the match.
                int userBattleScore = checkerboard.CalculateCurrentBattleScore();

                mainController.pvpInfoMenu.Active();
                mainController.pvpInfoMenu.ZoomIn();
                if (userBattleScore > 5)
                {
                    mainController.pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BattleDataErrorForVictory);
                }
                else
                {
                    mainController.pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BattleDataErrorForCancel);
                }
                MatchController.GetInstance().CancelMatch();
                yield break;
            }

            int actionId = opponentOperation.actionId;
            PositionData targetPos = new PositionData();
            // Mirrors the opponent's coordinates onto this side of the board. If BattleBoardColumn
            // were 8, moveX 2 would become 8 - 2 - 1 = 5. Rows are mirrored the same way.
            targetPos.x = Config.BattleBoardColumn - opponentOperation.moveX - 1;
            targetPos.y = Config.BattleBoardRow - opponentOperation.moveY - 1;

            AIController aiController = mainController.battleMenu.aiController;
            ElfAction elfAction = mainController.battleMenu.elfAction;



            // Move, Jump and GoBack are checked with the matching ElfAction validator before
            // anything on the board changes.
            bool isValid = false;
            switch (actionId)
            {
                case (int)MatchOperationActionID.Move:
                    isValid = elfAction.IsElfMoveOpValid(targetElf, targetPos);

                    break;
                case (int)MatchOperationActionID.Punch:
                    break;
                case (int)MatchOperationActionID.Jump:
                    isValid = elfAction.IsElfJumpOpValid(targetElf, targetPos);
                    break;
                case (int)MatchOperationActionID.GoBack:
                    isValid = elfAction.IsElfGoBackOpValid(targetElf, targetPos);
                    break;
            }

            Debug.Log("red team action is valid: " + isValid);

            //如果此次操作是無效的，就人工操作結束遊戲
            if (!isValid)
            {
                int userBattleScore = checkerboard.CalculateCurrentBattleScore();
                mainController.pvpInfoMenu.Active();
                mainController.pvpInfoMenu.ZoomIn();
                if (userBattleScore > 5)
                {
                    mainController.pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BattleDataErrorForVictory);
                }
                else
                {
                    mainController.pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BattleDataErrorForCancel);
                }
                MatchController.GetInstance().CancelMatch();
                yield break;
            }

            switch (actionId)
            {
                case (int)MatchOperationActionID.Move:
                    yield return aiController.MoveAction(targetElf, targetPos);
                    break;
                case (int)MatchOperationActionID.Punch:
                    yield return aiController.PunchAction(targetElf, targetPos);
                    break;
                case (int)MatchOperationActionID.Jump:
                    // The jump is staged: clear, select, show range, pause, pre-jump, pause, jump,
                    // clear. This lets the player watch the opponent's jump before the board is
                    // cleaned.
                    mainController.battleMenu.CleanCheckerboard();
                    targetElf.SetSelect();
                    targetElf.ShowOperateRange();
                    yield return mainController.Wait(0.5f);
                    targetElf.PreJumpTo(targetPos.x, targetPos.y);
                    yield return mainController.Wait(0.5f);
                    targetElf.JumpTo(targetPos.x, targetPos.y);
                    mainController.battleMenu.CleanCheckerboard();
                    break;
                case (int)MatchOperationActionID.GoBack:
                    // GoBack finds the elf's deck through its deck index in red's deck menu, and
                    // that deck pops the elf onto the mirrored target square.
                    GameObject deck = mainController.battleMenu.redDeckMenu;
                    RestDeckMenu enemyDeckMenu = deck.GetComponent<RestDeckMenu>();
                    int deckIndex = targetElf.GetDeckIndex();
                    GameObject deckObj = enemyDeckMenu.GetDeckByIndex(deckIndex);
                    deckObj.GetComponent<RestDeck>().PopElf(targetPos.x, targetPos.y);
                    break;
            }
        }

    }
}
