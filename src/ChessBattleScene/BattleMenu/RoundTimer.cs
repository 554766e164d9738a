/*
 * Counts one team's 30-second turn down on a text label and acts on timeout. StartCount starts a
 * coroutine that re-enters itself once per frame, adding Time.unscaledDeltaTime to currentTime so
 * the count keeps running when the time scale is zero. StopCount and Reset end the count through
 * isStop and StopAllCoroutines. On blue's own turn, reaching ten seconds left raises the time
 * alert. Reaching zero ends the game as a loss in PvE; in PvP it shows a blue abstain and cancels
 * the match, unless the local connection is delayed.
 */
using Common.Datacache;
using Common.Network;
using PrepareScene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class RoundTimer : MonoBehaviour
    {
        public Team timerTeam;
        public GameObject number;
        public float currentTime;

        /// <summary>
        /// True whenever no count is running; StartCount refuses to start a second count while it
        /// is false.
        /// </summary>
        public bool isStop = true;

        public void Reset()
        {
            StopCount();
            currentTime = 0;
            // Only the label is reset to "30"; the counts take their limit from the literal 30,
            // not from this text.
            number.GetComponent<Text>().text = "30";
        }

        public void SetHide(bool hide)
        {
            if (hide)
            {
                // Alpha only hides the timer visually; a running count keeps ticking.
                GetComponent<CanvasGroup>().alpha = 0;
            }
            else
            {
                GetComponent<CanvasGroup>().alpha = 1;
            }
        }

        public void StartCount()
        {
            Debug.Log("StartCount timer " + timerTeam);
            if (!isStop) {
                Debug.Log("isStop == false");
                return;
            }
            isStop = false;
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                StartCoroutine(CountForPvP());
            }
            else //回合計時計數
            {
                StartCoroutine(CountForPvE());
            }
        }

        public void StopCount()
        {
            isStop = true;
            // StopAllCoroutines ends the whole nested chain of count steps on this component, and
            // isStop also makes any step that still runs exit at its top check.
            StopAllCoroutines();
        }

        public string GetCurrentCountNumberString()
        {
            return number.GetComponent<Text>().text;
        }

        //PvE
        public IEnumerator CountForPvE()
        {
            if (isStop)
            {
                Debug.Log("stop count");
                yield break;
            }
            currentTime += Time.unscaledDeltaTime;
            // Whole seconds left: e.g. currentTime 20.4 floors to 20, giving 10, while 30.0 or
            // more gives 0 or less.
            int diff = 30 - Mathf.FloorToInt(currentTime);
            // The warning shows once per turn, only for blue on its own turn; IsActive stops it
            // restarting every frame of the tenth second.
            if (diff == 10 && timerTeam == Team.Blue && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == timerTeam)
            {
                if (!MainController.GetInstance().timeAlertMenu.IsActive())
                {
                    MainController.GetInstance().timeAlertMenu.Active();
                    MainController.GetInstance().timeAlertMenu.PlayTimer();
                }
            }

            if (diff <= 0)
            {
                diff = 0;
                number.GetComponent<Text>().text = "0";
                // A real-time wait, so it still elapses when the time scale is zero.
                yield return new WaitForSecondsRealtime(0.5f);
                // Only the local blue side acts on its own timeout; the red timer just stops.
                if (MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == timerTeam && timerTeam == Team.Blue)
                {
                    MainController.GetInstance().timeAlertMenu.Deactive();
                    MainController.GetInstance().battleMenu.CloseAllButton();
                    MainController.GetInstance().battleMenu.CleanCheckerboard();
                    MainController.GetInstance().battleMenu.gameOverChecker.DisplayPvELoseEffect();
                }
                yield break;
            }
            number.GetComponent<Text>().text = diff.ToString();
            yield return new WaitForEndOfFrame();
            // Yielding the nested call continues counting on the next frame inside the same
            // coroutine, one level deeper each frame.
            yield return CountForPvE();
        }

        //PvP
        public IEnumerator CountForPvP()
        {
            if (isStop)
            {
                Debug.Log("stop count");
                yield break;
            }
            currentTime += Time.unscaledDeltaTime;
            int diff = 30 - Mathf.FloorToInt(currentTime);

            if (diff == 10 && timerTeam == Team.Blue && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == timerTeam)
            {
                if (!MainController.GetInstance().timeAlertMenu.IsActive())
                {
                    MainController.GetInstance().timeAlertMenu.Active();
                    MainController.GetInstance().timeAlertMenu.PlayTimer();
                }
            }

            if (diff <= 0)
            {
                diff = 0;
                number.GetComponent<Text>().text = "0";
                yield return new WaitForSecondsRealtime(0.5f);
                // Past zero, currentTime only grows, so while the delay lasts every pass lands
                // here again and rechecks at least every half second.
                bool isConnectionDelay = MatchController.GetInstance().IsLocalConnectionDelay();
                // While the local connection is delayed, counting resumes instead of forfeiting;
                // the nested count runs the forfeit check itself.
                if (isConnectionDelay)
                {
                    yield return new WaitForEndOfFrame();
                    yield return CountForPvP();
                    yield break;
                }
                // Blue's own timeout shows the abstain result and cancels the match.
                if (MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == timerTeam && timerTeam == Team.Blue)
                {
                    MainController.GetInstance().timeAlertMenu.Deactive();
                    ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfo = MainController.GetInstance().pvpInfoMenu;
                    pvpInfo.Active();
                    pvpInfo.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.BlueTeamAbstain);
                    pvpInfo.ZoomIn();
                    MatchController.GetInstance().CancelMatch();
                }
                yield break;
            }
            number.GetComponent<Text>().text = diff.ToString();
            yield return new WaitForEndOfFrame();
            yield return CountForPvP();
        }
    }
}
