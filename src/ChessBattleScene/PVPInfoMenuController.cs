/*
 * Drives the PvP status popup. Refresh or a mode method lays out the title, description,
 * countdown, loading label and OK button for one match state. End states also stop the battle menu
 * and send a win, lose or cancel request. The class is not a MonoBehaviour, so countdowns run as
 * coroutines on the Timer component of loadingTimer, and requests run on ApiController. Each
 * countdown rewrites the timer label once per real second; on expiry it cancels the match through
 * MatchController and switches to a disconnect or abstain mode. currentMode records the last mode
 * shown.
 */
using Common.Api;
using Common.Network;
using Common.Tool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace ChessBattleScene
{
    namespace PvPInfoMenu
    {

        /// <summary>
        /// Serializable, so Unity stores the GameObject references below as an inspector field of
        /// the component that holds this controller.
        /// </summary>
        [System.Serializable]
        public class PvPInfoMenuController
        {
            #region Interface

            public GameObject self = null; //該物件本身
            public GameObject title = null; // pvp 狀態標題
            public GameObject description = null; // pvp 狀態說明
            /// <summary>
            /// Needs a Text component for the label, plus a Timer component that hosts the
            /// countdown coroutines.
            /// </summary>
            public GameObject loadingTimer = null; // 倒數時間
            public GameObject loadingText = null; // 取得戰績文字
            /// <summary>
            /// Only RedTeamDisconnectInInitMode turns this on; every other mode method hides it.
            /// </summary>
            public GameObject okButton = null;
            #endregion

            #region Event

            /// <summary>
            /// Starts as WaitRedTeamConnect. Each mode method overwrites it, including when a
            /// countdown timeout calls a mode method directly without going through Refresh.
            /// </summary>
            private PvPInfoMode currentMode = PvPInfoMode.WaitRedTeamConnect;

            #endregion

            #region About Menu

            public void Active()
            {
                self.SetActive(true);
            }
            public bool IsActive()
            {
                // activeSelf is the object's own flag, so this reports true even if a parent is
                // inactive.
                return self.activeSelf;
            }
            public void Deactive()
            {
                self.SetActive(false);
            }
            public void ZoomIn()
            {
                self.GetComponent<Animator>().Play("ZoomIn");
            }
            public void ZoomOut()
            {
                self.GetComponent<Animator>().Play("ZoomOut");
            }
            /// <summary>
            /// Length of the ZoomOut animation as measured by AnimationTool, letting a caller wait
            /// for it to finish before calling Deactive.
            /// </summary>
            public float GetZoomOutTime()
            {
                return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
            }
            public PvPInfoMode GetCurrentMode()
            {
                return currentMode;
            }

            #endregion

            /// <summary>
            /// Writes the countdown label directly; a running countdown overwrites it on its next
            /// one-second tick.
            /// </summary>
            public void SetLoadingTimerText(string pText)
            {
                loadingTimer.GetComponent<Text>().text = pText;
            }

            /// <summary>
            /// Dispatches to exactly one mode method per handled value. It neither starts nor stops
            /// a countdown, so the label keeps the mode's fixed starting number until a Start
            /// method runs.
            /// </summary>
            public void Refresh(PvPInfoMode mode)
            {
                switch (mode)
                {
                    case PvPInfoMode.WaitRedTeamConnect:
                        WaitRedTeamConnectMode();
                        break;
                    case PvPInfoMode.WaitRedTeamOperation:
                        WaitRedTeamOperationMode();
                        break;
                    case PvPInfoMode.RedTeamDisconnectInInit:
                        RedTeamDisconnectInInitMode();
                        break;
                    case PvPInfoMode.RedTeamDisconnectInBattle:
                        RedTeamDisconnectInBattleMode();
                        break;
                    case PvPInfoMode.RedTeamAbstain:
                        RedTeamAbstainMode();
                        break;
                    case PvPInfoMode.RedTeamSurrender:
                        RedTeamSurrenderMode();
                        break;
                    case PvPInfoMode.BlueTeamAbstain:
                        BlueTeamAbstainMode();
                        break;


                    case PvPInfoMode.WaitBlueTeamConnect:
                        WaitBlueTeamConnectMode();
                        break;
                    case PvPInfoMode.WaitBlueTeamConnectWitoutTime:
                        WaitBlueTeamConnectWithoutTimeMode();
                        break;
                    case PvPInfoMode.WaitBlueTeamOperation:
                        WaitBlueTeamOperationMode();
                        break;
                    case PvPInfoMode.BlueTeamDisconnectInInit:
                        BlueTeamDisconnectInInitMode();
                        break;
                    case PvPInfoMode.BlueTeamDisconnectInBattle:
                        BlueTeamDisconnectInBattleMode();
                        break;

                    case PvPInfoMode.BattleDataErrorForVictory:
                        BattleDataErrorForVictoryMode();
                        break;

                    case PvPInfoMode.BattleDataErrorForCancel:
                        BattleDataErrorForCancelMode();
                        break;
                }


                // Set after dispatch, so a mode with no case here still becomes currentMode.
                currentMode = mode;
            }

            /// <summary>
            /// Runs the countdown on the Timer component, since this class cannot host coroutines.
            /// pWaitTime sets the real length; the mode method only set a starting label. An
            /// earlier countdown is not stopped here.
            /// </summary>
            public void StartWaitRedTeamConnect(int pWaitTime)
            {
                Debug.Log("StartWaitRedTeamConnect");
                loadingTimer.GetComponent<Timer>().StartCoroutine(WaitRedTeamConnectCount(pWaitTime));
            }
            public void StartWaitBlueTeamConnect(int pWaitTime)
            {
                Debug.Log("StartWaitBlueTeamConnect");
                loadingTimer.GetComponent<Timer>().StartCoroutine(WaitBlueTeamConnectCount(pWaitTime));
            }
            public void StartWaitRedTeamOperation(int pWaitTime)
            {
                Debug.Log("StartWaitRedTeamOperation");
                loadingTimer.GetComponent<Timer>().StartCoroutine(WaitRedTeamOperationCount(pWaitTime));
            }
            public void StartWaitBlueTeamOperation(int pWaitTime)
            {
                Debug.Log("StartWaitBlueTeamOperation");
                loadingTimer.GetComponent<Timer>().StartCoroutine(WaitBlueTeamOperationCount(pWaitTime));
            }

            /// <summary>
            /// Stops every coroutine on the Timer component, so it ends whichever countdown is
            /// running. Result requests run on ApiController and are not touched.
            /// </summary>
            public void StopWaitTimer()
            {
                loadingTimer.GetComponent<Timer>().StopAllCoroutines();
            }


            /// <summary>
            /// Waits one real second, decrements, and then either times out or yields a nested call
            /// with the new value. With waitTime 3 the label shows 2, 1 and 0 after one, two and
            /// three seconds. After four seconds waitTime is -1 and the timeout branch runs.
            /// </summary>
            public IEnumerator WaitRedTeamConnectCount(int waitTime)
            {
                yield return new WaitForSecondsRealtime(1);

                waitTime--;

                if (waitTime < 0)
                {
                    StopWaitTimer();

                    // With both battle preloads finished, the result depends on the red round
                    // timer. Otherwise the popup goes to the init disconnect mode, which sends no
                    // result request.
                    if (MatchController.GetInstance().IsBothBattlePreloadFinished())
                    {
                        MatchController.GetInstance().CancelMatch();

                        // Reads the red round timer's displayed count as a string. int.Parse turns
                        // "00" into 0 and throws on any non-numeric text.
                        string currentRoundNumber = MainController.GetInstance().battleMenu.redRoundTimer.GetComponent<BattleMenu.RoundTimer>().GetCurrentCountNumberString();
                        int redTimerNumber = int.Parse(currentRoundNumber);
                        if (redTimerNumber <= 0) // 時間剩餘 00 
                        {
                            MainController.GetInstance().ShowRedTeamAbstainInfo();
                        }
                        else
                        {
                            // Time was left, so this becomes an in-battle disconnect, which shows
                            // the loading label and sends a win request.
                            RedTeamDisconnectInBattleMode();
                        }


                        // Sent in both timer branches, after the popup has switched modes; the
                        // init branch below does not send it.
                        MatchController.GetInstance().SendProcessState(MatchProcessState.GameOver);
                    }
                    else
                    {
                        MatchController.GetInstance().CancelMatch();
                        RedTeamDisconnectInInitMode();
                    }

                    yield break;
                }
                else
                {
                    loadingTimer.GetComponent<Text>().text = waitTime.ToString();
                    // Yielding the nested iterator runs it inside this same coroutine, so
                    // StopWaitTimer ends the whole chain, not just one step.
                    yield return WaitRedTeamConnectCount(waitTime);
                }

            }

            /// <summary>
            /// Same one-second recursive countdown as the red connect wait. On expiry the blue
            /// disconnect mode is chosen by preload state, and neither choice sends a result
            /// request or a GameOver state.
            /// </summary>
            public IEnumerator WaitBlueTeamConnectCount(int waitTime)
            {
                yield return new WaitForSecondsRealtime(1);

                waitTime--;

                if (waitTime < 0)
                {
                    StopWaitTimer();
                    Debug.Log("WaitBlueTeam time out");
                    if (MatchController.GetInstance().IsBothBattlePreloadFinished())
                    {
                        MatchController.GetInstance().CancelMatch();
                        BlueTeamDisconnectInBattleMode();
                    }
                    else
                    {
                        MatchController.GetInstance().CancelMatch();
                        BlueTeamDisconnectInInitMode();
                    }

                    yield break;
                }
                else
                {
                    loadingTimer.GetComponent<Text>().text = waitTime.ToString();
                    yield return WaitBlueTeamConnectCount(waitTime);
                }
            }

            /// <summary>
            /// On expiry the red side is treated as abstaining, and RedTeamAbstainMode sends a win
            /// request.
            /// </summary>
            public IEnumerator WaitRedTeamOperationCount(int waitTime)
            {
                yield return new WaitForSecondsRealtime(1);

                waitTime--;

                if (waitTime < 0)
                {
                    StopWaitTimer();

                    MatchController.GetInstance().CancelMatch();
                    RedTeamAbstainMode();

                    yield break;
                }
                else
                {
                    loadingTimer.GetComponent<Text>().text = waitTime.ToString();
                    yield return WaitRedTeamOperationCount(waitTime);
                }
            }

            /// <summary>
            /// On expiry the blue side abstains, and BlueTeamAbstainMode sends a lose request.
            /// </summary>
            public IEnumerator WaitBlueTeamOperationCount(int waitTime)
            {
                yield return new WaitForSecondsRealtime(1);

                waitTime--;

                if (waitTime < 0)
                {
                    StopWaitTimer();

                    MatchController.GetInstance().CancelMatch();
                    BlueTeamAbstainMode();

                    yield break;
                }
                else
                {
                    loadingTimer.GetComponent<Text>().text = waitTime.ToString();
                    yield return WaitBlueTeamOperationCount(waitTime);
                }
            }

            /// <summary>
            /// Waiting layout with only the title and countdown visible. "10" is just the starting
            /// label; the real length comes from StartWaitRedTeamConnect.
            /// </summary>
            public void WaitRedTeamConnectMode()
            {
                currentMode = PvPInfoMode.WaitRedTeamConnect;
                title.GetComponent<Text>().text = "等候對手連線";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingText.SetActive(false);
                loadingTimer.SetActive(true);
                loadingTimer.GetComponent<Text>().text = "10";
            }

            /// <summary>
            /// "30" is only the starting label; StartWaitBlueTeamConnect's argument sets how long
            /// the countdown actually runs.
            /// </summary>
            public void WaitBlueTeamConnectMode()
            {
                currentMode = PvPInfoMode.WaitBlueTeamConnect;
                title.GetComponent<Text>().text = "你的網路異常\n正在重新連線";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingText.SetActive(false);
                loadingTimer.SetActive(true);
                loadingTimer.GetComponent<Text>().text = "30";
            }

            /// <summary>
            /// Same title as WaitBlueTeamConnectMode but with the countdown hidden, so no seconds
            /// are displayed while waiting.
            /// </summary>
            public void WaitBlueTeamConnectWithoutTimeMode()
            {
                currentMode = PvPInfoMode.WaitBlueTeamConnectWitoutTime;
                title.GetComponent<Text>().text = "你的網路異常\n正在重新連線";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingText.SetActive(false);
                loadingTimer.SetActive(false);
            }

            /// <summary>
            /// "5" is only the starting label; StartWaitRedTeamOperation's argument sets the actual
            /// length.
            /// </summary>
            public void WaitRedTeamOperationMode()
            {
                currentMode = PvPInfoMode.WaitRedTeamOperation;
                title.GetComponent<Text>().text = "等候對手操作";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingText.SetActive(false);
                loadingTimer.SetActive(true);
                loadingTimer.GetComponent<Text>().text = "5";

            }

            /// <summary>
            /// "10" is only the starting label; StartWaitBlueTeamOperation's argument sets the
            /// actual length.
            /// </summary>
            public void WaitBlueTeamOperationMode()
            {
                currentMode = PvPInfoMode.WaitBlueTeamOperation;
                title.GetComponent<Text>().text = "操作處理中";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingText.SetActive(false);
                loadingTimer.SetActive(true);
                loadingTimer.GetComponent<Text>().text = "10";

            }

            /// <summary>
            /// Stops all round timers, pauses the battle menu and reopens its buttons, as every end
            /// mode here does. It is the only mode that shows the OK button, and it sends no result
            /// request.
            /// </summary>
            public void RedTeamDisconnectInInitMode()
            {
                currentMode = PvPInfoMode.RedTeamDisconnectInInit;
                title.GetComponent<Text>().text = "對手已斷線";
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
                MainController.GetInstance().battleMenu.Pause();
                MainController.GetInstance().battleMenu.OpenAllButton();
                description.SetActive(false);
                okButton.SetActive(true);
                loadingTimer.SetActive(false);
                loadingText.SetActive(false);
            }

            /// <summary>
            /// Same battle-menu shutdown as the red init disconnect, but with the OK button hidden
            /// and no request, leaving nothing clickable in the popup.
            /// </summary>
            public void BlueTeamDisconnectInInitMode()
            {
                currentMode = PvPInfoMode.BlueTeamDisconnectInInit;
                title.GetComponent<Text>().text = "你已斷線\n請檢查網路連線";
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
                MainController.GetInstance().battleMenu.Pause();
                MainController.GetInstance().battleMenu.OpenAllButton();
                description.SetActive(false);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                loadingText.SetActive(false);
            }

            /// <summary>
            /// The battle menu is stopped before currentMode changes. The loading label stays
            /// visible while the win request runs.
            /// </summary>
            public void RedTeamDisconnectInBattleMode()
            {

				MainController.GetInstance().battleMenu.StopAllRoundTimer();
				MainController.GetInstance().battleMenu.Pause();
				MainController.GetInstance().battleMenu.OpenAllButton();
				currentMode = PvPInfoMode.RedTeamDisconnectInBattle;
                title.GetComponent<Text>().text = "對手已斷線";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                loadingText.SetActive(true);

                // Started on ApiController because this class cannot host coroutines; as a result,
                // StopWaitTimer does not cancel the request.
                ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleWinRequest());
            }

            /// <summary>
            /// Unlike the red in-battle disconnect, it shows no loading label and sends no request.
            /// </summary>
            public void BlueTeamDisconnectInBattleMode()
            {

				MainController.GetInstance().battleMenu.StopAllRoundTimer();
				MainController.GetInstance().battleMenu.Pause();
				MainController.GetInstance().battleMenu.OpenAllButton();
				currentMode = PvPInfoMode.BlueTeamDisconnectInBattle;
                title.GetComponent<Text>().text = "你已斷線\n請檢查網路連線";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                loadingText.SetActive(false);
            }

            /// <summary>
            /// Same layout and win request as the red in-battle disconnect; only the title and
            /// currentMode differ.
            /// </summary>
            public void RedTeamAbstainMode()
            {
				MainController.GetInstance().battleMenu.StopAllRoundTimer();
				MainController.GetInstance().battleMenu.Pause();
				MainController.GetInstance().battleMenu.OpenAllButton();
				currentMode = PvPInfoMode.RedTeamAbstain;
				title.GetComponent<Text>().text = "對手已棄權";
				description.SetActive(false);
				okButton.SetActive(false);
				loadingTimer.SetActive(false);
				loadingText.SetActive(true);

				ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleWinRequest());
			}

			/// <summary>
			/// Identical to RedTeamAbstainMode apart from its title and currentMode, and it also
			/// sends a win request.
			/// </summary>
			public void RedTeamSurrenderMode()
			{
				MainController.GetInstance().battleMenu.StopAllRoundTimer();
				MainController.GetInstance().battleMenu.Pause();
				MainController.GetInstance().battleMenu.OpenAllButton();
				currentMode = PvPInfoMode.RedTeamSurrender;
				title.GetComponent<Text>().text = "對手已投降";
				description.SetActive(false);
				okButton.SetActive(false);
				loadingTimer.SetActive(false);
				loadingText.SetActive(true);

				ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleWinRequest());
			}

			/// <summary>
			/// Sends a lose request, the only mode here that does.
			/// </summary>
			public void BlueTeamAbstainMode()
            {
				MainController.GetInstance().battleMenu.StopAllRoundTimer();
				MainController.GetInstance().battleMenu.Pause();
				MainController.GetInstance().battleMenu.OpenAllButton();
				currentMode = PvPInfoMode.BlueTeamAbstain;
                title.GetComponent<Text>().text = "你已經棄權";
                description.SetActive(false);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                loadingText.SetActive(true);

                ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleLoseRequest());
            }

            /// <summary>
            /// Shows the description text with the verdict and sends a win request.
            /// </summary>
            public void BattleDataErrorForVictoryMode()
            {
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
                MainController.GetInstance().battleMenu.Pause();
                MainController.GetInstance().battleMenu.OpenAllButton();
                currentMode = PvPInfoMode.BattleDataErrorForVictory;
                title.GetComponent<Text>().text = "對戰資料異常";
                description.SetActive(true);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                description.GetComponent<Text>().text = "系統偵測到對戰資料異常，可能是對手使用非法操作，系統依據目前場上形勢，判定你為勝利。";
                loadingText.SetActive(true);

                ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleWinRequest());
            }

            /// <summary>
            /// Sends a cancel request in both branches; only the description text depends on the
            /// match type.
            /// </summary>
            public void BattleDataErrorForCancelMode()
            {
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
                MainController.GetInstance().battleMenu.Pause();
                MainController.GetInstance().battleMenu.OpenAllButton();
                currentMode = PvPInfoMode.BattleDataErrorForCancel;
                title.GetComponent<Text>().text = "對戰資料異常";
                description.SetActive(true);
                okButton.SetActive(false);
                loadingTimer.SetActive(false);
                // Casual PvP gets one explanation; every other mode gets the text about the battle
                // not being scored.
                if (DataController.GetInstance().IsPvPCasualMode())
                {
                    description.GetComponent<Text>().text = "系統偵測到對戰資料異常，可能是對手使用非法操作，系統已取消本次對戰，造成不便，敬請見諒。";
                }
                else
                {
                    description.GetComponent<Text>().text = "系統偵測到對戰資料異常，可能是對手使用非法操作，由於場上戰況不明朗，本次對戰採不計分處理，造成不便，敬請見諒。";
                }
                loadingText.SetActive(true);

                ApiController.GetInstance().StartCoroutine(MainController.GetInstance().PvPBattleCancelRequest());
            }
        }

    }
}
