/*
 * Handles the PvP info panel's confirm button. It plays a click sound, reads the panel's current
 * mode, and starts a coroutine that zooms the panel out, waits for that animation in real time,
 * then acts on the mode. Depending on the mode, it shows the win or loss screen, returns to the
 * start scene, tears down the battle for a cancelled match, or does nothing more. In every case
 * the panel is closed last.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChessBattleScene.PvPInfoMenu
{
    /// <summary>
    /// PvP資訊選單確定按鈕
    /// </summary>
    public class OkButton : MonoBehaviour
    {

        /// <summary>
        /// 按下時
        /// </summary>
        public void OnClicked()
        {

            // 播放按鈕音效
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().talkBlockClick);

            // 取得目前模式
            PvPInfoMode mode = MainController.GetInstance().pvpInfoMenu.GetCurrentMode();

            // 關閉PvP資訊選單
            StartCoroutine(ClosePvPInfoMenu(mode));
        }

        /// <summary>
        /// 關閉PvP資訊選單
        /// </summary>
        /// <param name="mode">PvP資訊模式</param>
        /// <returns>使用權限</returns>
        public IEnumerator ClosePvPInfoMenu(PvPInfoMode mode)
        {

            // 縮小PvP資訊選單
            MainController.GetInstance().pvpInfoMenu.ZoomOut();

            // 等待縮小動畫
            float time = MainController.GetInstance().pvpInfoMenu.GetZoomOutTime();
            // WaitForSecondsRealtime lets the zoom-out finish even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(time);

            // The mode was captured when the button was clicked, so a change to the panel's mode
            // during the zoom-out does not alter the action taken.
            BattleMenu.GameOverChecker gameOverChecker = MainController.GetInstance().battleMenu.gameOverChecker;

            switch (mode)
            {
                case PvPInfoMode.WaitRedTeamConnect:
                    // Waiting modes only close the panel, and so does any mode not listed in the
                    // switch.
                    break;

                case PvPInfoMode.RedTeamDisconnectInInit:
                    // 回到開始場景
                    MainController.GetInstance().BackToStartScene();
                    // A disconnect during setup leaves through BackToStartScene, which resumes a
                    // paused game and cancels the match before loading.
                    break;

                case PvPInfoMode.RedTeamDisconnectInBattle:
                    // 顯示勝利
                    gameOverChecker.ShowWinPvPMode();
                    // A red in-battle disconnect, abstain and surrender, plus
                    // BattleDataErrorForVictory, all end as a win. PvPBattleEndRequest may already
                    // have filled the result menu for them.
                    break;

                case PvPInfoMode.RedTeamAbstain:
                    // 顯示勝利
                    gameOverChecker.ShowWinPvPMode();
                    break;

                case PvPInfoMode.RedTeamSurrender:
                    // 顯示勝利
                    gameOverChecker.ShowWinPvPMode();
                    break;

                case PvPInfoMode.BlueTeamAbstain:
                    // 顯示失敗
                    gameOverChecker.ShowLosePvPMode();
                    // BlueTeamAbstain and a blue in-battle disconnect end as a loss.
                    break;

                case PvPInfoMode.WaitBlueTeamConnect:
                    break;

                case PvPInfoMode.BlueTeamDisconnectInInit:
                    // 回到開始場景
                    MainController.GetInstance().BackToStartScene();
                    break;

                case PvPInfoMode.BlueTeamDisconnectInBattle:
                    // 顯示失敗
                    gameOverChecker.ShowLosePvPMode();
                    break;

                case PvPInfoMode.BattleDataErrorForVictory:
                    // 顯示勝利
                    gameOverChecker.ShowWinPvPMode();
                    break;

                case PvPInfoMode.BattleDataErrorForCancel:
                    // 關閉其他選單
                    MainController.GetInstance().battleMenu.gameOverChecker.CloseOtherMenu();

                    // 停止戰鬥音樂
                    PrepareScene.AudioController.GetInstance().StopBattle01Music();

                    // 開啟所有按鈕
                    MainController.GetInstance().battleMenu.OpenAllButton();

                    // 恢復遊戲
                    MainController.GetInstance().battleMenu.Resume();

                    // 回到主城場景
                    SceneManager.LoadScene(Config.StartSceneIndex);
                    // LoadScene takes effect on the next frame, so the Deactive below still runs
                    // in this one.
                    break;
            }

            // 關閉PvP資訊選單
            MainController.GetInstance().pvpInfoMenu.Deactive();
        }
    }
}
