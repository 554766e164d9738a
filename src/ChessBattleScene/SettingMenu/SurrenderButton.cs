/*
 * Handles surrender on the first click only. In PvP, unless the match is already over, it sends
 * the surrender, stops network checks, pauses the board and its timers, reports GameOver and asks
 * for the loss result. In PvE it pauses, closes the settings menu with its zoom-out, and then
 * shows the lose effect.
 */
using Common.Api;
using Common.Network;
using PrepareScene;
using System.Collections;
using UnityEngine;

namespace ChessBattleScene.SettingMenu
{
    public class SurrenderButton : MonoBehaviour
    {
        /// <summary>
        /// This flag is set on the first click and never cleared here, so later clicks do nothing
        /// for the life of the component.
        /// </summary>
        private bool isClicked;
        public void OnClicked()
        {
            if (isClicked)
                return;

            isClicked = true;

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            if (DataController.GetInstance().IsAnyPvPMode())
                PvPEvent();
            else
                PvEEvent();
        }

        private void PvPEvent()
        {
            // The click is already used up at this point, so pressing surrender after the match
            // has ended does nothing, and later clicks do nothing either.
            if (MatchController.GetInstance().IsGameOver())
                return;

            MatchController.GetInstance().SendSurrender();
            MatchController.GetInstance().StopCheckNet();
            MainController.GetInstance().battleMenu.Pause();
            MainController.GetInstance().battleMenu.StopAllRoundTimer();
            MatchController.GetInstance().SendProcessState(MatchProcessState.GameOver);

            ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleLoseRequest());
        }

        private void PvEEvent()
        {
            MainController.GetInstance().battleMenu.Pause();
            MainController.GetInstance().settingMenu.ZoomOut();
            float animationTime = MainController.GetInstance().settingMenu.GetZoomOutTime();
            StartCoroutine(SurrenderPvEEvent(animationTime));
        }

        /// <summary>
        /// Waits for the zoom-out in real time, since the battle is paused, and only then hides the
        /// menu and shows the PvE lose effect.
        /// </summary>
        private IEnumerator SurrenderPvEEvent(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            MainController.GetInstance().settingMenu.Deactive();
            MainController.GetInstance().battleMenu.gameOverChecker.DisplayPvELoseEffect();
        }
    }
}
