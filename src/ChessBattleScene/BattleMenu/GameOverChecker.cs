/*
 * Decides whether a battle has ended and shows the result itself, reading the board through the
 * MainController and DataController singletons. The PvP check looks at both kings, then stops the
 * round, tells the match controller the game is over and starts the server's win or lose request.
 * Each PvE check tests one stage goal and, on success, goes through ShowPvEVictory. That stops the
 * timers, closes open panels and runs PvEVictoryRequest on the ApiController. The request reports
 * a newly reached story stage to the server, plays the end talk and only then opens the victory
 * menu with the reward.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Api;
using Common.Datacache;
using Common.Network;
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// Decides whether the battle is over and shows the result itself: each Check* returns true
    /// when the game has ended, and its callers only stop the round.
    /// </summary>
    public class GameOverChecker
    {
        /// <summary>
        /// PvP: the side whose king is dead loses; the result goes to the server first.
        /// </summary>
        public bool CheckPvPGameOver()
        {
            MainController mainController = MainController.GetInstance();
            ElfGroup elfGroup = mainController.battleMenu.GetElfGroup();
            bool isRedKingDead = elfGroup.IsRedTeamKingDead();
            bool isBlueKingDead = elfGroup.IsBlueTeamKingDead();
            // With neither king dead the battle goes on, and nothing is stopped or sent.
            if (!isRedKingDead && !isBlueKingDead)
            {
                return false;
            }
            // Once the match controller reports the game over, this returns true without repeating
            // the pause, the state send or the result request below.
            if (MatchController.GetInstance().IsGameOver())
            {
                return true;
            }

            // The timers stop and the board pauses before the GameOver state goes out, so no round
            // runs on while the result is requested.
            mainController.battleMenu.StopAllRoundTimer();
            mainController.battleMenu.Pause();
            mainController.battleMenu.OpenAllButton();
            MatchController.GetInstance().SendProcessState(MatchProcessState.GameOver);

            // If both kings are dead, red is checked first, so the win request is the one sent.
            if (isRedKingDead)
            {
                // The coroutine runs on ApiController because this class is not a MonoBehaviour
                // and cannot start one itself.
                ApiController.GetInstance().StartCoroutine(mainController.PvPBattleWinRequest());
            }
            else
            {
                ApiController.GetInstance().StartCoroutine(mainController.PvPBattleLoseRequest());
            }
            return true;
        }

        public bool CheckKingDeadLose()
        {
            if (!GetElfGroup().IsBlueTeamKingDead())
            {
                return false;
            }
            DisplayPvELoseEffect();
            return true;
        }

        /// <summary>
        /// A blue piece stands on one of the stage's target cells.
        /// </summary>
        public bool CheckToTargetVictory()
        {
            // The stage's target positions go into a new list, which is what IsPositionInList is
            // given.
            List<PositionData> targets = new List<PositionData>(DataController.GetInstance().GetCurrentStageData().targetPosition);
            List<Elf> blueElfs = GetElfGroup().GetAllBlueTeamElf();
            for (int i = 0; i < blueElfs.Count; i++)
            {
                PositionData position = blueElfs[i].GetPosition();
                // A piece with a null position or life of 0 or less is skipped. The first living
                // blue piece found on a target ends the loop with victory.
                if (position != null && blueElfs[i].GetCurrentLife() > 0 && PositionTool.GetInstance().IsPositionInList(position, targets))
                {
                    return ShowPvEVictory();
                }
            }
            return false;
        }

        public bool CheckKillKingVictory()
        {
            if (!GetElfGroup().IsRedTeamKingDead())
            {
                return false;
            }
            return ShowPvEVictory();
        }

        /// <summary>
        /// No red piece is left alive, on the board or on the bench.
        /// </summary>
        public bool CheckKillAllVictory()
        {
            List<Elf> redElfs = GetElfGroup().GetAllRedTeamElf();
            // Red's bench pieces join the board pieces. If the combined list is empty, the loop
            // finds no living piece and the stage is won.
            redElfs.AddRange(MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Red).GetAllElfInDeck());
            for (int i = 0; i < redElfs.Count; i++)
            {
                if (redElfs[i].GetCurrentLife() > 0)
                {
                    return false;
                }
            }
            return ShowPvEVictory();
        }

        public bool CheckKingTouchDownVictory()
        {
            GameObject kingObj = GetElfGroup().GetKingElf(Team.Blue);
            // With no blue king found, or a king that has not reached the touchdown, there is no
            // victory.
            if (kingObj == null || !kingObj.GetComponent<Elf>().IsAlreadyTouchdown())
            {
                return false;
            }
            return ShowPvEVictory();
        }

        public bool CheckElfTouchdownVictory()
        {
            // Pieces on the board and on the bench both count, so a benched piece whose touchdown
            // flag is set still wins.
            List<Elf> blueElfs = GetAllBlueTeamElfWithDeck();
            for (int i = 0; i < blueElfs.Count; i++)
            {
                if (blueElfs[i].IsAlreadyTouchdown())
                {
                    return ShowPvEVictory();
                }
            }
            return false;
        }

        public bool CheckElReturnVictory()
        {
            List<Elf> blueElfs = GetAllBlueTeamElfWithDeck();
            for (int i = 0; i < blueElfs.Count; i++)
            {
                if (blueElfs[i].IsAlreadyReturn())
                {
                    return ShowPvEVictory();
                }
            }
            return false;
        }

        /// <summary>
        /// PvE loss (lost king, time-out or surrender): the lose menu.
        /// </summary>
        public void DisplayPvELoseEffect()
        {
            MainController mainController = MainController.GetInstance();
            mainController.battleMenu.StopAllRoundTimer();
            CloseOtherMenu();
            mainController.battleMenu.OpenAllButton();
            // The PvE lose menu is refreshed with zeros before it is shown.
            mainController.loseMenu.Refresh(0, 0);
            mainController.loseMenu.Active();
            mainController.loseMenu.PlayAsPve();
        }

        public void ShowWinPvPMode()
        {
            CloseOtherMenu();
            MainController.GetInstance().victoryMenu.Active();
            MainController.GetInstance().victoryMenu.Play();
        }

        public void ShowLosePvPMode()
        {
            CloseOtherMenu();
            MainController.GetInstance().loseMenu.Active();
            MainController.GetInstance().loseMenu.Play();
        }

        /// <summary>
        /// Closes the panels that may be open over the board.
        /// </summary>
        public void CloseOtherMenu()
        {
            MainController mainController = MainController.GetInstance();
            mainController.settingMenu.Deactive();
            mainController.qAMenu.Deactive();
            mainController.hintMenu.Deactive();
            mainController.timeAlertMenu.Deactive();
            mainController.battleMenu.CloseElfInfoMiddle();
            mainController.battleMenu.HideEmojiMenuAndEmojiButton();
        }

        /// <summary>
        /// Ends a won story stage or computer challenge; the result is shown once the server has
        /// passed a newly reached story stage and the stage's end talk has been played.
        /// </summary>
        private bool ShowPvEVictory()
        {
            // Timers stop and panels close at once, while the victory menu waits until the
            // coroutine below finishes.
            MainController.GetInstance().battleMenu.StopAllRoundTimer();
            CloseOtherMenu();
            ApiController.GetInstance().StartCoroutine(PvEVictoryRequest());
            return true;
        }

        private IEnumerator PvEVictoryRequest()
        {
            DataController dataController = DataController.GetInstance();
            int money = 0;

            // Only a new story stage is posted. For a computer challenge or a replayed stage,
            // money stays 0 and the menu shows no reward.
            if (!dataController.IsChallengeAIStage() && dataController.IsNewStage())
            {
                AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
                string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
                ResponseData<PostStagePassData> resp = new ResponseData<PostStagePassData>();
                yield return ApiRequst.GetInstance().PostStagePass(accountIdentifier.userID, accountIdentifier.secret, certificate,
                    dataController.GetStoryModeChapter(), dataController.GetStoryModeStage(), resp);

                if (resp.Status != (int)ApiStatus.OK)
                {
                    // On a failed post, the error menu gets the status, the ApiController and this
                    // same coroutine method, and this run ends without showing the victory menu.
                    Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, ApiController.GetInstance(), PvEVictoryRequest);
                    yield break;
                }

                // Local data follows the server: the stage is marked passed, then the chapter,
                // stage and gold are taken from the response, and its reward becomes the shown
                // money.
                dataController.PassStage();
                dataController.SetChapterAndStage(resp.Data.Chapter, resp.Data.Stage);
                dataController.SetGold(resp.Data.Gold);
                money = resp.Data.Reward;
            }

            MainController mainController = MainController.GetInstance();
            // The end talk is awaited, so the buttons reopen and the victory menu appears only
            // after it.
            yield return mainController.storyMenu.PlayEndStory();
            mainController.battleMenu.OpenAllButton();
            mainController.victoryMenu.Refresh(0, money);
            mainController.victoryMenu.Active();
            mainController.victoryMenu.PlayAsPve();
        }

        private ElfGroup GetElfGroup()
        {
            return MainController.GetInstance().battleMenu.GetElfGroup();
        }

        private List<Elf> GetAllBlueTeamElfWithDeck()
        {
            // Board pieces come first and bench pieces follow.
            List<Elf> blueElfs = GetElfGroup().GetAllBlueTeamElf();
            blueElfs.AddRange(MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue).GetAllElfInDeck());
            return blueElfs;
        }
    }
}
