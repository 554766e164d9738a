/*
 * Groups the battle screen's scene objects behind one serializable controller that shows and hides
 * them, sets up the board, elves, obstacles, hint fingers and round timers, and routes game-over
 * checks. The Init coroutines each do their work and then wait for the end of the frame, so a
 * caller can yield them one after another. InitCheckerboard and InitElfGroup create the helper
 * objects held in the hidden fields, and CheckGameOver uses gameOverChecker, so InitElfGroup must
 * run first. Round-timer methods start and stop the red and blue RoundTimer components; when
 * resuming, the current round's team decides which one. Pause and Resume set the global
 * Time.timeScale, which affects all scaled time in the game, not only this menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Pool;
using Common.Stage;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// Serializable so Unity can show and save these public GameObject references inside the
    /// component that holds this controller.
    /// </summary>
    [System.Serializable]
    public class BattleMenuController {

        /// <summary>
        /// Root object toggled by Active and Deactive; its Animator plays the "Play" state and is
        /// the one measured by GetPlayAnimationTime.
        /// </summary>
        public GameObject self;
        public GameObject checkerboard;
        public GameObject elfGroup;
        public GameObject preElfGroup;
        public GameObject obstacleGroup;
        public GameObject ghostGroup;
        public GameObject hintFingerGroup;

        public GameObject blueDeckMenu;

        public GameObject redDeckMenu;
        public GameObject redTopBlock;

        public GameObject elfInfo;
        public GameObject elfInfoMiddle;

        public GameObject redRoundTimer;
        public GameObject blueRoundTimer;

        public GameObject emojiButton;
        public GameObject emojiMenu;

        public GameObject blueDeckMenuBackground;
        public GameObject settingButton;

        /// <summary>
        /// An Image whose raycastTarget flag is the only thing CloseAllButton and OpenAllButton
        /// change.
        /// </summary>
        public GameObject mask;

        /// <summary>
        /// The hidden helpers are built in code by InitCheckerboard and InitElfGroup, not set in
        /// the Inspector, and stay null until those coroutines run.
        /// </summary>
        [HideInInspector]
        public ElfMoveRange elfMoveRange;
        [HideInInspector]
        public ElfGoBack elfGoBack;
        [HideInInspector]
        public ElfAction elfAction;
        [HideInInspector]
        public ElfSkill elfSkill;
        [HideInInspector]
        public ElfSkillRange elfSkillRange;
        [HideInInspector]
        public AIController aiController;
        [HideInInspector]
        public GameOverChecker gameOverChecker;

        public void Active() {
            this.self.SetActive(true);
        }

        public void Deactive() {
            this.self.SetActive(false);
        }

        /// <summary>
        /// Disables only the Animator component; self stays active and visible.
        /// </summary>
        public void DeactiveAnimator() {
            this.self.GetComponent<Animator>().enabled = false;
        }

        /// <summary>
        /// A timeScale of 0 halts everything driven by scaled time until Resume sets it back to 1.
        /// </summary>
        public void Pause() {
            Time.timeScale = 0f;
        }

        public void Resume() {
            Time.timeScale = 1f;
        }

        public void Play() {
            this.self.GetComponent<Animator>().Play("Play");
        }

        /// <summary>
        /// Asks AnimationTool for the length of the "Play" state on self's Animator, so a caller
        /// can wait that long after Play.
        /// </summary>
        public float GetPlayAnimationTime () {
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(this.self.GetComponent<Animator>(), "Play");
        }

        public IEnumerator InitCheckerboard() {
            this.checkerboard.GetComponent<Checkerboard>().Init();
            this.aiController = new AIController();
            // Waiting for the end of the frame lets the board built by Init settle before the next
            // init step in a sequence runs.
            yield return new WaitForEndOfFrame();
        }

        public IEnumerator InitElfGroup() {
            this.elfGoBack = new ElfGoBack();
            this.elfMoveRange = new ElfMoveRange();
            this.elfAction = new ElfAction();
            this.elfSkill = new ElfSkill();
            this.elfSkillRange = new ElfSkillRange();
            // CheckGameOver calls into this object, so this coroutine must have run before any
            // game-over check.
            this.gameOverChecker = new GameOverChecker();
            this.elfGroup.GetComponent<ElfGroup>().Init();
            yield return new WaitForEndOfFrame();
        }

        public IEnumerator InitObstacle() {
            this.obstacleGroup.GetComponent<ObstacleGroup>().Init();
            yield return new WaitForEndOfFrame();
        }

        public IEnumerator InitHintFingerGroup() {
            this.hintFingerGroup.GetComponent<HintFingerGroup>().Init();
            yield return new WaitForEndOfFrame();
        }

        public IEnumerator InitRoundTimer() {
            // PvP and PvE-simulating-PvP both show and reset both timers; every other mode hides
            // both timers without resetting them.
            if (DataController.GetInstance().IsAnyPvPMode()) {
                this.redRoundTimer.SetActive(true);
                this.redRoundTimer.GetComponent<RoundTimer>().Reset();
                this.blueRoundTimer.SetActive(true);
                this.blueRoundTimer.GetComponent<RoundTimer>().Reset();
            }
            else if (
                DataController.GetInstance().IsPvESimulatePvPMode()
            ) {
                this.redRoundTimer.SetActive(true);
                this.redRoundTimer.GetComponent<RoundTimer>().Reset();
                this.blueRoundTimer.SetActive(true);
                this.blueRoundTimer.GetComponent<RoundTimer>().Reset();
            } else {
                    
                this.redRoundTimer.SetActive(false);
                this.blueRoundTimer.SetActive(false);
            }
            yield return new WaitForEndOfFrame();
        }
        /// <summary>
        /// Clears deck selection on both teams' rest deck menus.
        /// </summary>
        public void UnSelectAllDeck() {
            this.blueDeckMenu.GetComponent<RestDeckMenu>().UnSelectAllDeck();
            this.redDeckMenu.GetComponent<RestDeckMenu>().UnSelectAllDeck();
        }

        /// <summary>
        /// Resets every grid, closes all elf marks, hides the preview elf group and closes the elf
        /// info panel through MainController's battle menu.
        /// </summary>
        public void CleanCheckerboard() {
            this.checkerboard.GetComponent<Checkerboard>().ResetAllGrid();
            this.elfGroup.GetComponent<ElfGroup>().CloseAllElfMark();
            this.preElfGroup.GetComponent<PreElfGroup>().Deactive();
            MainController.GetInstance().battleMenu.CloseElfInfo();
        }
        /// <summary>
        /// With raycastTarget true the mask takes pointer hits, so the buttons it covers receive
        /// none; OpenAllButton turns this off again.
        /// </summary>
        public void CloseAllButton() {
            this.mask.GetComponent<Image>().raycastTarget = true;
        }

        public void OpenAllButton() {
            this.mask.GetComponent<Image>().raycastTarget = false;
        }


        /// <summary>
        /// Swaps the red top block for the info panel and refreshes it with the given elf; in PvP
        /// the red round timer is also hidden through SetHide.
        /// </summary>
        public void ShowElfInfo(Elf elf) {
            this.elfInfo.SetActive(true);
            this.redTopBlock.SetActive(false);
            this.elfInfo.GetComponent<ElfInfo>().Refresh(elf);
            if (DataController.GetInstance().IsAnyPvPMode()) {
                this.redRoundTimer.GetComponent<RoundTimer>().SetHide(true);
            }
        }

        /// <summary>
        /// Undoes ShowElfInfo: panel hidden, red top block shown, and in PvP the red timer
        /// unhidden.
        /// </summary>
        public void CloseElfInfo() {
            this.elfInfo.SetActive(false);
            this.redTopBlock.SetActive(true);
            if (DataController.GetInstance().IsAnyPvPMode()) {
                this.redRoundTimer.GetComponent<RoundTimer>().SetHide(false);
            }
        }

        public void ShowRoundTimer() {
            this.redRoundTimer.SetActive(true);
            this.blueRoundTimer.SetActive(true);
        }

        public void HideRoundTimer() {
            this.redRoundTimer.SetActive(false);
            this.blueRoundTimer.SetActive(false);
        }

        public Checkerboard GetCheckerboard() {
            return
            this.checkerboard.GetComponent<Checkerboard>();
        }
        
        public ElfGroup GetElfGroup() {
            return
            this.elfGroup.GetComponent<ElfGroup>();
        }
        public EmojiMenu GetEmojiMenu() {
            return this.emojiMenu.GetComponent<EmojiMenu>();
        }
        public void ShowEmojiButton() {
            this.emojiButton.SetActive(true);
        }
        public void HideEmojiMenuAndEmojiButton() {
            this.emojiMenu.SetActive(false);
            this.emojiButton.SetActive(false);
        }
        public ElfInfoMiddle GetElfInfoMiddle() {
            return
            this.elfInfoMiddle.GetComponent<ElfInfoMiddle>();
        }
        public void CloseElfInfoMiddle() {
            this.elfInfoMiddle.SetActive(false);
        }

        /// <summary>
        /// Returns true for either a loss or a victory, so the caller must tell which. PvP uses the
        /// PvP check alone; otherwise the current story chapter and stage select a StageData.
        /// </summary>
        public bool CheckGameOver() {
            if (DataController.GetInstance().IsAnyPvPMode()) {
                Debug.Log("CheckGameOver pvp");
                return this.gameOverChecker.CheckPvPGameOver();
            }

            int currentStage = DataController.GetInstance().GetStoryModeStage();
            int currentChapter = DataController.GetInstance().GetStoryModeChapter();
            StageData stageData = StageDataController.GetInstance().GetStageData(currentChapter, currentStage);
            // A king-dead loss is checked first and wins over any victory; if the king is alive,
            // control falls through to the victory checks.
            if(stageData.loseMode == LoseMode.KingDead) {
                bool isLost = this.gameOverChecker.CheckKingDeadLose();
                if (isLost) {
                    return true;
                }
            }


            // Exactly one victory check runs, chosen by victoryMode; a mode that matches none of
            // these returns false, so such a stage never ends here.
            if (stageData.victoryMode == Common.Stage.VictoryMode.ElfToTarget) {
                return this.gameOverChecker.CheckToTargetVictory();
            }

            if (stageData.victoryMode == Common.Stage.VictoryMode.KillKing) {
                return this.gameOverChecker.CheckKillKingVictory();
            }

            if (stageData.victoryMode == Common.Stage.VictoryMode.KillAll) {
                return this.gameOverChecker.CheckKillAllVictory();
            }
            if (stageData.victoryMode == Common.Stage.VictoryMode.KingTouchDown) {
                return this.gameOverChecker.CheckKingTouchDownVictory();
            }
            if (stageData.victoryMode == Common.Stage.VictoryMode.TouchDown) {
                return this.gameOverChecker.CheckElfTouchdownVictory();
            }

            if(stageData.victoryMode == Common.Stage.VictoryMode.ElfReturn) {
                return this.gameOverChecker.CheckElReturnVictory();
            }
            return false;
        }


        /// <summary>
        /// Besides stopping both counts, closes the time alert menu if it is open.
        /// </summary>
        public void StopAllRoundTimer () {
            Debug.Log("StopAllRoundTimer");
            this.redRoundTimer.GetComponent<RoundTimer>().StopCount();
            this.blueRoundTimer.GetComponent<RoundTimer>().StopCount();
            if (MainController.GetInstance().timeAlertMenu.IsActive()) {
                MainController.GetInstance().timeAlertMenu.Deactive();
            }
        }

        /// <summary>
        /// Only the timer of the team whose round it is restarts; the other stays stopped, for
        /// example on Blue's round only the blue timer counts.
        /// </summary>
        public void ResumeAllRoundTimer () {
            if (
                MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Common.Datacache.Team.Blue
            ) {
                ResumeBlueRoundTimer();
            } else {
                ResumeRedRoundTimer();
            }
        }

        public void StopBlueRoundTimer () {
            this.blueRoundTimer.GetComponent<RoundTimer>().StopCount();
        }

        public void StopRedRoundTimer () {
            this.redRoundTimer.GetComponent<RoundTimer>().StopCount();
        }

        public void ResumeRedRoundTimer () {
            this.redRoundTimer.GetComponent<RoundTimer>().StartCount();
        }

        public void ResumeBlueRoundTimer () {
            this.blueRoundTimer.GetComponent<RoundTimer>().StartCount();
        }



        /// <summary>
        /// Switches the deck animators of both teams to unscaled time through their RestDeckMenu
        /// components.
        /// </summary>
        public void AllDeckAnimatorToUnscaled() {
            this.redDeckMenu.GetComponent<RestDeckMenu>().AllDeckToUnscaledAnimator();
            this.blueDeckMenu.GetComponent<RestDeckMenu>().AllDeckToUnscaledAnimator();
        }

        /// <summary>
        /// Any team other than Blue gets the red deck menu.
        /// </summary>
        public RestDeckMenu GetDeckMenuByTeam(Common.Datacache.Team team) {
            if (team == Common.Datacache.Team.Blue) {
                return this.blueDeckMenu.GetComponent<RestDeckMenu>();
            }

            return this.redDeckMenu.GetComponent<RestDeckMenu>();
        }

        public RoundTimer GetBlueRoundTimer() {
            return this.blueRoundTimer.GetComponent<RoundTimer>();
        }


    }
}
