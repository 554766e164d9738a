/*
 * Runs the battle scene from matchmaking or loading through the first round and the PvP result,
 * and other scripts reach the menus through its public fields via GetInstance. Start picks a path
 * by mode: ranked and friend PvP only begin matchmaking, while PvE and simulated PvP start
 * Preload. Preload builds battle data and the board, then plays the start, team and battle menu
 * animations in order. For PvP it then waits for both sides, computes the score stakes and asks
 * the server to start before the first round. PvPBattleEndRequest reports the outcome and fills
 * the victory or lose menu, and Wait picks real or scaled time by mode.
 */
using Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChessBattleScene
{
    /// <summary>
    /// 決勝場景主控制器
    /// </summary>
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// 預加載選單
        /// </summary>
        public GameObject preLoadMenu;

        /// <summary>
        /// 戰鬥開始選單
        /// </summary>
        public BattleStartMenu.BattleStartMenuController battleStartMenu;

        /// <summary>
        /// 隊伍精靈選單
        /// </summary>
        public TeamElfMenu.TeamElfMenuController teamElfMenu;

        /// <summary>
        /// 戰鬥選單
        /// </summary>
        public BattleMenu.BattleMenuController battleMenu;

        /// <summary>
        /// 回合選單
        /// </summary>
        public RoundMenu.RoundMenuController roundMenu;

        /// <summary>
        /// 勝利選單
        /// </summary>
        public VictoryMenu.VictoryMenuController victoryMenu;

        /// <summary>
        /// 失敗選單
        /// </summary>
        public LoseMenu.LoseMenuController loseMenu;

        /// <summary>
        /// 設定選單
        /// </summary>
        public SettingMenu.SettingMenuController settingMenu;

        /// <summary>
        /// 故事選單
        /// </summary>
        public StoryMenu.StoryMenuController storyMenu;

        /// <summary>
        /// PvP資訊選單
        /// </summary>
        public PvPInfoMenu.PvPInfoMenuController pvpInfoMenu;

        /// <summary>
        /// 時間提醒選單
        /// </summary>
        public TimeAlertMenu.TimeAlertMenuController timeAlertMenu;

        /// <summary>
        /// 問答選單
        /// </summary>
        public QAMenu.QAMenuController qAMenu;

        /// <summary>
        /// 提示選單
        /// </summary>
        public HintMenu.HintMenuController hintMenu;

        /// <summary>
        /// 失去焦點時間
        /// </summary>
        private int unforcusTime;

        /// <summary>
        /// 取得此場景下的主控制器
        /// </summary>
        /// <returns>主控制器</returns>
        public static MainController GetInstance()
        {
            // Searches the loaded scenes on every call and returns the first active MainController
            // found, or null if there is none. The menu scripts that use it assume exactly one is
            // present.
            return FindObjectOfType<MainController>();
        }

        /// <summary>
        /// 開始場景時
        /// </summary>
        void Start()
        {
            // 初始化預加載選單
            preLoadMenu.SetActive(true);
            // The loading animation starts before any mode check, so the screen is covered during
            // matchmaking as well as preloading. FindMatch and FindFriendMatch replay it with
            // their own text.
            preLoadMenu.GetComponent<Animator>().Play("Load");

            // 初始化配對控制器
            Common.Network.MatchController.GetInstance().Init();

            // 如果是PvP模式
            if (DataController.GetInstance().IsPvPMode())
            {
                // 將動畫改為不收時間影響
                SetAnimationToUnscaled();

                // 尋找配對
                FindMatch();
            }
            else if (DataController.GetInstance().IsFriendPvPMode())
            {
                // 將動畫改為不收時間影響
                SetAnimationToUnscaled();

                // 尋找配對
                FindFriendMatch();
            }
            else if (DataController.GetInstance().IsPvESimulatePvPMode())
            {
                // 將動畫改為不收時間影響
                SetAnimationToUnscaled();

                // Simulated PvP skips matchmaking and preloads at once, but with unscaled
                // animators like real PvP; plain PvE keeps its animators on scaled time.
                StartCoroutine(Preload());
            }
            else if (DataController.GetInstance().IsPvEMode())
            {
                // 開始預加戰鬥場景
                StartCoroutine(Preload());
            }
        }

        /// <summary>
        /// 離開場景時
        /// </summary>
        /// <param name="isFocus">是否在這個場景</param>
        private void OnApplicationFocus(bool isFocus)
        {
            // Losing focus stores the local time. Regaining focus compares the current time
            // against that mark and sends the player back to login if the gap exceeds
            // Config.ReloginTimeWhenUnforcusForBattle.
            if (!isFocus)
            {
                // 沒有聚焦
                Debug.Log("Application No Focus");

                // 記錄離開時間
                unforcusTime = Common.ServerTime.ServerTimeController.GetInstance().GetLocalNow();
            }
            else
            {

                // 聚焦

                if (unforcusTime == 0)
                {
                    // Zero is the field's initial value, meaning focus has not yet been lost in
                    // this scene, so there is nothing to compare.
                    return;
                }

                int currentTime = Common.ServerTime.ServerTimeController.GetInstance().GetLocalNow();
                
                Debug.Log("On Application Focus");
                Debug.Log("currentTime " + currentTime);
                Debug.Log("unforcusTime " + unforcusTime);

                // Both times come from the same local clock. The test is strictly greater-than, so
                // a gap equal to the threshold keeps the battle going, and only a larger gap
                // clears the certificate and loads the login scene.
                if (currentTime - unforcusTime > Config.ReloginTimeWhenUnforcusForBattle)
                {
                    // 超過一小時無登入憑證機制時間到

                    // 清除憑證
                    Common.Api.ApiController.GetInstance().ClearCurrentLoginCertificate();

                    // 前往重新登入
                    SceneManager.LoadScene(Config.LoginSceneIndex);

                }

            }
        }

        /// <summary>
        /// 將動畫改為不收時間影響
        /// </summary>
        public void SetAnimationToUnscaled()
        {
            // 戰鬥選單
            battleMenu.AllDeckAnimatorToUnscaled();
            // With UnscaledTime, these Animators keep playing when Time.timeScale is changed or
            // set to zero, which matches Wait's realtime waits in PvP modes.
            battleMenu.self.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

            // 回合選單
            roundMenu.self.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

            // 戰鬥開始選單
            battleStartMenu.self.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

            // 載入選單
            preLoadMenu.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        /// <summary>
        /// 尋找對戰對象
        /// </summary>
        public void FindMatch()
        {
            // 始尋找對戰音效
            preLoadMenu.SetActive(true);
            // The findingMatch sound started here is stopped in Preload when the battle start menu
            // appears.
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().findingMatch);

            // Sets the loading text and restarts the Load animation, because Start may already
            // have the menu showing.
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().Refresh("尋找對手中");
            preLoadMenu.GetComponent<Animator>().Play("Load");

            // 顯示取消配對按鈕
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().ShowCancelFindPvPMatchButton();

            // 開始配對
            StartCoroutine(Common.Network.MatchController.GetInstance().ForceFindMatch());
        }


        /// <summary>
        /// 尋找對戰對象(朋友)
        /// </summary>
        public void FindFriendMatch()
        {
            // 始尋找對戰音效
            preLoadMenu.SetActive(true);
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().findingMatch);

            // Same flow as FindMatch, but with a waiting-for-friend message and
            // ForceFindFriendMatch as the coroutine.
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().Refresh("等待好友中");
            preLoadMenu.GetComponent<Animator>().Play("Load");

            // As in FindMatch, the cancel button is shown so the player can leave while waiting
            // for the friend.
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().ShowCancelFindPvPMatchButton();

            // 開始配對
            StartCoroutine(Common.Network.MatchController.GetInstance().ForceFindFriendMatch());
        }

        /// <summary>
        /// 回到開始場景
        /// </summary>
        public void BackToStartScene()
        {
            // 如果遊戲處於暫停
            if (Time.timeScale == 0)
            {
                // 恢復遊戲
                battleMenu.Resume();
            }

            // 取消配對
            Common.Network.MatchController.GetInstance().CancelMatch();

            // 返回開始場景
            SceneManager.LoadScene(Config.StartSceneIndex);
        }

        /// <summary>
        /// 取消配對
        /// </summary>
        public void CancelFindMatch()
        {

            // 取消配對
            Common.Network.MatchController.GetInstance().CancelMatch();

            // 返回主城
            SceneManager.LoadScene(Config.StartSceneIndex);

        }

        /// <summary>
        /// 預加載
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator Preload()
        {

            // 等待一幀
            yield return new WaitForEndOfFrame();

            // 刷新戰鬥開始選單
            battleStartMenu.Refresh();

            // 如果是PvP模式則顯示表情按鈕，反之則隱藏表情選單
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                // Only PvP shows the emoji button; every other mode hides both the emoji menu and
                // its button.
                battleMenu.ShowEmojiButton();
            }
            else
            {
                battleMenu.HideEmojiMenuAndEmojiButton();
            }

            // 如果是PvE則使用故事資訊
            if (DataController.GetInstance().IsPvEMode())
            {
                // 設定藍色隊伍資料(使用故事預設)
                DataController.GetInstance().SetBlueTeamDataWithStory();

                // 設定紅色隊伍資料(使用故事預設)
                DataController.GetInstance().SetRedTeamDataWithStory();
            }

            // 初始化精靈資料控制器
            yield return BattleElfDataController.GetInstance().Init();

            // 初始化提示控制器
            hintMenu.Init();

            // 初始化棋盤
            yield return battleMenu.InitCheckerboard();

            // 初始化障礙物
            yield return battleMenu.InitObstacle();

            // 初始化精靈群組
            yield return battleMenu.InitElfGroup();

            // 初始化回合時間控制器
            yield return battleMenu.InitRoundTimer();

            // 如果是PvE則顯示提示手指
            if (DataController.GetInstance().IsPvEMode())
            {
                // Hint fingers are built only for PvE, after the elf group and round timer have
                // finished initializing.
                yield return battleMenu.InitHintFingerGroup();
            }

            // 關閉戰鬥開始選單
            battleStartMenu.Deactive();
            // Both menus are switched off after their content is built, so the battle menu stays
            // hidden until its entrance animation later in this method.
            battleMenu.Deactive();

            // 等待
            yield return GetInstance().Wait(0.3f);

            // 關閉預加載選單
            preLoadMenu.GetComponent<Animator>().Play("FadeIn");
            // The fade length is read from the FadeIn clip and waited out before the loading menu
            // is disabled, so disabling it does not cut the animation short.
            float fadeInAnimationTime = Common.Tool.AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeIn");
            yield return GetInstance().Wait(fadeInAnimationTime);
            preLoadMenu.SetActive(false);

            // 開始戰鬥開始選單
            battleStartMenu.Active();

            // 停止尋找對戰音效
            PrepareScene.AudioController.GetInstance().StopSound(PrepareScene.AudioController.GetInstance().findingMatch);

            // 開始戰鬥開始選單動畫
            battleStartMenu.Play();
            // The clip length is read right after Play, so the wait below matches the start menu
            // animation; a further 0.3 s pause follows it.
            float battleStartMenuAnimationTime = battleStartMenu.GetPlayAnimationTime();

            // 開始戰鬥音效
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().startMatch);

            // 等待戰鬥開始選單動畫
            yield return GetInstance().Wait(battleStartMenuAnimationTime);

            // 等待
            yield return GetInstance().Wait(0.3f);

            // 關閉戰鬥開始選單
            battleStartMenu.Deactive();

            // 如果是PvP則顯示隊伍精靈選單
            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                // 顯示隊伍精靈選單
                teamElfMenu.Active();

                // 刷新隊伍精靈選單
                teamElfMenu.Refresh();

                // 等待
                yield return GetInstance().Wait(0.1f);

                // 顯示隊伍精靈選單動畫
                teamElfMenu.Play();
                // The team panel appears for real and simulated PvP only. It waits 0.1 s after
                // Refresh before playing, then stays up for the clip's length before being closed.
                float teamElfMenuPlayTime = teamElfMenu.GetPlayAnimationTime();

                // 等待
                yield return GetInstance().Wait(teamElfMenuPlayTime);

                // 關閉隊伍精靈選單
                teamElfMenu.Deactive();

            }

            // 初始化設定
            settingMenu.Init();

            // 開始播放戰鬥音樂
            PrepareScene.AudioController.GetInstance().PlayBattle01Music();

            // 顯示戰鬥選單
            battleMenu.Active();

            // 顯示戰鬥選單動畫
            battleMenu.Play();
            // After waiting this long, the battle menu's Animator is turned off. Then 0.3 s passes
            // before the hint menu and the mode-specific start run.
            float battleMenuAnimationTime = battleMenu.GetPlayAnimationTime();

            // 等待戰鬥選單動畫
            yield return GetInstance().Wait(battleMenuAnimationTime);

            // 關閉戰鬥選單動畫
            battleMenu.DeactiveAnimator();

            // 等待
            yield return GetInstance().Wait(0.3f);

            // 如果不是挑戰模式則需要提示選單
            if (DataController.GetInstance().IsPvEMode() && (!DataController.GetInstance().IsChallengAIMode()))
            {
                // The hint menu stays only in PvE outside challenge-AI mode. Init already hid it
                // in PvP, and the else branch also hides it for challenge AI.
                hintMenu.Active();
            }
            else
            {
                // Next, PvE plays its opening story. Any PvP mode instead sends
                // WaitBothBattlePreload, waits on both sides' preload (passing 10), pauses 0.1 s
                // and runs CalculateElo. It then starts PvPBattleStartRequest on the ApiController
                // rather than on this object.
                hintMenu.Deactive();
            }

            // 如果是PvE則顯示開始故事
            if (DataController.GetInstance().IsPvEMode())
            {
                // 開始故事
                storyMenu.PlayStartStory();
            }
            else if (DataController.GetInstance().IsAnyPvPMode())
            {
                // 發送等待對方載入狀態
                Common.Network.MatchController.GetInstance().SendProcessState(Common.Network.MatchProcessState.WaitBothBattlePreload);

                // 等待雙方通知Battle Preload Finished
                yield return Common.Network.MatchController.GetInstance().WaitUntilBothBattlePreloadFinished(10);

                // 等待先讓接收網路變數更新
                yield return GetInstance().Wait(0.1f);

                // 計算分數
                CalculateElo();

                // 請求戰鬥開始
                Common.Api.ApiController.GetInstance().StartCoroutine(PvPBattleStartRequest());
            }
            
        }

        /// <summary>
        /// PvP戰鬥開始要求
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator PvPBattleStartRequest()
        {

            // 如果是PvP休閒模式則跳過戰鬥開始請求
            if (DataController.GetInstance().IsPvPCasualMode() || DataController.GetInstance().IsFriendPvPMode())
            {

                // 發送戰鬥開始
                Common.Network.MatchController.GetInstance().SendProcessState(Common.Network.MatchProcessState.BattleStart);

                // 等待
                yield return GetInstance().Wait(0.3f);

                // 開始回合
                roundMenu.StartRound();

                // 跳出函數
                yield break;
            }

            // 取得使用者登入資訊
            Common.Api.AccountIdentifier accountIdentifier = Common.Api.ApiController.GetInstance().GetCurrentAccountIdentifier();

            // 使用者ID
            string userId = accountIdentifier.userID;

            // 密鑰
            string secret = accountIdentifier.secret;

            // 登入憑證
            string certificate = Common.Api.ApiController.GetInstance().GetCurrentLoginCertificate();

            // PvP模式
            // NOTE: 0是一般匹配 1是天梯匹配
            string pvpMode = "1";

            // 對手積分
            int opponentElo = DataController.GetInstance().GetRedTeamElo();

            // 取得使用者決鬥結果
            Common.Network.ResponseData<object> resp = new Common.Network.ResponseData<object>();
            // Casual and friend modes returned above without calling the server. For ranked play,
            // this blocks until PostPvPBattleStart finishes, sending pvpMode "1" and the
            // opponent's score, and fills resp with a status.
            yield return Common.Api.ApiRequst.GetInstance().PostPvPBattleStart(userId, secret, certificate, pvpMode, opponentElo, resp);

            // 如果失敗的話
            if (resp.Status != (int)Common.Api.ApiStatus.OK)
            {
                // 顯示錯誤畫面
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, Common.Api.ApiController.GetInstance(), PvPBattleStartRequest);
                // On failure the coroutine ends without sending BattleStart or starting the round,
                // and the error menu is given the ApiController and this method itself.
                yield break;
            }

            // 發送戰鬥開始
            Common.Network.MatchController.GetInstance().SendProcessState(Common.Network.MatchProcessState.BattleStart);

            // 等待
            yield return GetInstance().Wait(0.3f);

            // 開始回合
            roundMenu.StartRound();

        }

        /// <summary>
        /// 顯示紅色隊伍斷線資訊
        /// </summary>
        /// <param name="inBattle">是否在戰鬥中斷線</param>
        public void ShowRedTeamDisconnctInfo(bool inBattle)
        {
            // 停止等待計時器
            pvpInfoMenu.StopWaitTimer();

            // 顯示PvP資訊選單
            pvpInfoMenu.Active();

            // The wait timer is stopped first. inBattle picks between the in-battle and
            // during-setup disconnect modes, which the info menu's OK button later turns into a
            // win or a return to the start scene.
            if (inBattle)
            {
                // 刷新紅色隊伍斷線選單(戰鬥中斷線)
                pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.RedTeamDisconnectInBattle);
            }
            else
            {
                // 刷新紅色隊伍斷線選單(初始化斷線)
                pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.RedTeamDisconnectInInit);
            }

            // 放大PvP資訊選單
            pvpInfoMenu.ZoomIn();
        }

        /// <summary>
        /// 顯示藍色隊伍斷線資訊
        /// </summary>
        /// <param name="inBattle">是否在戰鬥中斷線</param>
        public void ShowBlueTeamDisconnctInfo(bool inBattle)
        {
            // 停止等待計時器
            pvpInfoMenu.StopWaitTimer();

            // 顯示PvP資訊選單
            pvpInfoMenu.Active();

            // Mirrors the red version with blue modes. The OK button turns a blue in-battle
            // disconnect into a loss and a setup disconnect into a return to the start scene.
            if (inBattle)
            {
                // 刷新藍色隊伍斷線選單(戰鬥中斷線)
                pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BlueTeamDisconnectInBattle);
            }
            else
            {
                // 刷新藍色隊伍斷線選單(初始化斷線)
                pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BlueTeamDisconnectInInit);
            }

            // 放大PvP資訊選單
            pvpInfoMenu.ZoomIn();
        }

        /// <summary>
        /// 顯示紅色隊伍認輸資訊
        /// </summary>
        public void ShowRedTeamSurrenderInfo()
        {

            // 顯示PvP資訊選單
            pvpInfoMenu.Active();

            // 更新資訊
            pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.RedTeamSurrender);

            // 放大PvP資訊選單
            pvpInfoMenu.ZoomIn();

        }

        /// <summary>
        /// 顯示紅色隊伍棄戰資訊
        /// </summary>
        public void ShowRedTeamAbstainInfo()
        {
            // 顯示PvP資訊選單
            pvpInfoMenu.Active();

            // 更新資訊
            pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.RedTeamAbstain);

            // 放大PvP資訊選單
            pvpInfoMenu.ZoomIn();

        }

        /// <summary>
        /// Like the red abstain and surrender methods, this one does not stop the wait timer; the
        /// OK button maps BlueTeamAbstain to a loss.
        /// </summary>
        public void ShowBlueTeamAbstainInfo()
        {
            // 顯示PvP資訊選單
            pvpInfoMenu.Active();

            // 更新資訊
            pvpInfoMenu.Refresh(PvPInfoMenu.PvPInfoMode.BlueTeamAbstain);

            // 放大PvP資訊選單
            pvpInfoMenu.ZoomIn();

        }

        /// <summary>
        /// 計算積分
        /// </summary>
        public void CalculateElo()
        {
            // 取得紅色隊伍的積分
            int redTeamScore = DataController.GetInstance().GetRedTeamElo();

            // 取得藍色隊伍的積分
            int blueTeamScore = DataController.GetInstance().GetBlueTeamElo();

            // 設定基礎分數
            int baseScore = 13;

            // 設定彼此加減分數
            int redTeamTempScore = baseScore;  // 紅色隊伍扣分
            // All four values start at 13. Equal scores skip both branches below, so each side
            // then risks 13 and can gain 13.
            int redTeamTempPlusScore = baseScore;  // 紅色隊伍額外得分
            int blueTeamTempScore = baseScore;  // 藍色隊伍扣分
            int blueTeamTempPlusScore = baseScore;  // 藍色隊伍額外得分

            // 如果紅色隊伍積分比較高時
            if (redTeamScore > blueTeamScore)
            {
                // 取得差異分數
                int diffScore = redTeamScore - blueTeamScore;

                // 計算該做降低級數
                int lvl = Mathf.FloorToInt((diffScore - 1) / 10.0f);
                // lvl grows by one for every ten points of gap past the first ten: a gap of 1 to
                // 10 gives 0, and 11 to 20 gives 1. For example, red 1230 against blue 1200 gives
                // lvl floor(29/10)=2, so red's deduction is 11 and extra 15, and blue's deduction
                // is 15 and extra 11.
                Debug.Log("lvl " + lvl);

                // 減少紅色隊伍扣分
                redTeamTempScore = baseScore - lvl;

                // 增加紅色隊伍額外得分
                redTeamTempPlusScore = baseScore + lvl;

                // 藍色隊伍扣分與紅色隊伍額外得分相同
                blueTeamTempScore = redTeamTempPlusScore;

                // 藍色隊伍額外得分與紅色隊伍扣分相同
                blueTeamTempPlusScore = redTeamTempScore;

            }

            // 如果藍色隊伍積分比較高時
            if (blueTeamScore > redTeamScore)
            {
                // 取得差異分數
                int diffScore = blueTeamScore - redTeamScore;

                // 計算該做降低級數
                int lvl = Mathf.FloorToInt((diffScore - 1) / 10.0f);
                // Mirror of the red branch. For example, blue 1250 against red 1200 gives a gap of
                // 50 and lvl floor(49/10)=4, so blue's deduction is 9 and extra 17, and red's
                // deduction is 17 and extra 9.
                Debug.Log("lvl " + lvl);

                // 減少藍色隊伍扣分
                blueTeamTempScore = baseScore - lvl;

                // 增加藍色隊伍額外得分
                blueTeamTempPlusScore = baseScore + lvl;

                // 紅色隊伍扣分與藍色隊伍額外得分相同
                redTeamTempScore = blueTeamTempPlusScore;

                // 紅色隊伍額外得分與藍色隊伍扣分相同
                redTeamTempPlusScore = blueTeamTempScore;
            }

            // 將各個分數修改為大於0
            if (redTeamTempScore < 1)
            {
                // Large gaps push the higher side's deduction and the lower side's extra below 1.
                // For example, a gap of 200 gives lvl 19 and 13−19=−6, which these checks raise to
                // 1.
                redTeamTempScore = 1;
            }

            if (redTeamTempPlusScore < 1)
            {
                redTeamTempPlusScore = 1;
            }

            if (blueTeamTempScore < 1)
            {
                blueTeamTempScore = 1;
            }

            if (blueTeamTempPlusScore < 1)
            {
                blueTeamTempPlusScore = 1;
            }

            // 如果是新手模式
            if (DataController.GetInstance().GetBlueTeamLevel() == Common.Level.LevelType.BronzeLv1)
            {
                // A blue team at BronzeLv1 keeps its computed deduction, but its extra score is
                // stored as 0; the red side is stored unchanged.
                DataController.GetInstance().SetBlueTeamScoreInfo(blueTeamTempScore, 0);
                DataController.GetInstance().SetRedTeamScoreInfo(redTeamTempScore, redTeamTempPlusScore);
            }
            else
            {
                // 設定紅藍隊伍積分資訊
                DataController.GetInstance().SetBlueTeamScoreInfo(blueTeamTempScore, blueTeamTempPlusScore);
                DataController.GetInstance().SetRedTeamScoreInfo(redTeamTempScore, redTeamTempPlusScore);
            }

        }

        /// <summary>
        /// 關閉載入選單
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator ClosePreLoadMenu()
        {
            // Same fade-out sequence as in Preload: play FadeIn, wait the clip's length with the
            // mode-aware Wait, then disable the menu.
            preLoadMenu.GetComponent<Animator>().Play("FadeIn");
            float playAnimationTime = Common.Tool.AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeIn");
            yield return GetInstance().Wait(playAnimationTime);
            preLoadMenu.SetActive(false);
        }

        /// <summary>
        /// 等待
        /// </summary>
        /// <param name="s">時間(秒)</param>
        /// <returns>使用權限</returns>
        public IEnumerator Wait(float s)
        {
            // Real and simulated PvP use WaitForSecondsRealtime, which ignores Time.timeScale.
            // Other modes use WaitForSeconds, so a sped-up game shortens the wait and a timeScale
            // of 0 stalls it.
            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                // 如果使用PvP或是模擬PvP則不受影響遊戲時間影響
                yield return new WaitForSecondsRealtime(s);
            }
            else
            {
                // 不使用PvP則受到加速遊戲影響
                yield return new WaitForSeconds(s);
            }
        }

        /// <summary>
        /// pvp戰鬥勝利請求
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator PvPBattleWinRequest()
        {
            // Parameterless wrappers let a failed end request hand the matching one to the error
            // menu; "0" is a win.
            yield return PvPBattleEndRequest("0");
        }

        /// <summary>
        /// pvp戰鬥失敗請求
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator PvPBattleLoseRequest()
        {
            // "1" is a loss, and it is also what an unknown state is turned into.
            yield return PvPBattleEndRequest("1");
        }

        /// <summary>
        /// pvp戰鬥取消請求
        /// </summary>
        /// <returns>使用權限</returns>
        public IEnumerator PvPBattleCancelRequest()
        {
            // "2" is a cancel, which the result code displays through the victory menu with zero
            // values.
            yield return PvPBattleEndRequest("2");
        }

        /// <summary>
        /// pvp戰鬥結束請求
        /// </summary>
        /// <param name="state">戰鬥結束狀態</param>
        /// <returns>使用權限</returns>
        public IEnumerator PvPBattleEndRequest(string state)
        {

            // Any state other than "0", "1" or "2" becomes "1", so for example "3" or null is
            // reported as a loss.
            if (!(state == "0" || state == "1" || state == "2"))
            {
                state = "1";
            }

            // Network checking stops before any branch, including the friend path and a failed
            // request.
            Common.Network.MatchController.GetInstance().StopCheckNet();

            // Friend matches never call the server: the result menus get zeros, and the player's
            // reward count, gold and tier are left untouched.
            if (DataController.GetInstance().IsFriendPvPMode())
            {

                // 如果設定選單是打開的話
                if (settingMenu.IsActive())
                {
                    // 關閉設定選單
                    settingMenu.Deactive();
                }

                // 如果PvP資訊選單是打開的話
                if (pvpInfoMenu.IsActive())
                {
                    // If the info menu shows one of these five modes, the result menu is filled
                    // but not opened. The info panel switches to its OK button, and pressing it
                    // shows the win or loss, or leaves the battle, according to that mode.
                    PvPInfoMenu.PvPInfoMode mode = pvpInfoMenu.GetCurrentMode();

                    // 如果剛剛進入敵人棄戰、紅色隊伍認輸或是出現對戰資料錯誤就直接刷新結果選單
                    if (mode == PvPInfoMenu.PvPInfoMode.RedTeamAbstain
                        || mode == PvPInfoMenu.PvPInfoMode.RedTeamSurrender
                        || mode == PvPInfoMenu.PvPInfoMode.BlueTeamAbstain
                        || mode == PvPInfoMenu.PvPInfoMode.BattleDataErrorForVictory
                        || mode == PvPInfoMenu.PvPInfoMode.BattleDataErrorForCancel)
                    {
                        // 不顯示讀取
                        pvpInfoMenu.loadingText.SetActive(false);
                        // 顯示確定
                        pvpInfoMenu.okButton.SetActive(true);

                        if (state.Equals("0"))
                        {
                            victoryMenu.Refresh(0, 0);
                        }
                        else if (state.Equals("1"))
                        {
                            loseMenu.Refresh(0, 0);
                        }
                        else
                        {
                            victoryMenu.Refresh(0, 0);
                        }

                        // Waits half a second in real time, then cancels the match; the yield
                        // break skips the direct result display below.
                        yield return new WaitForSecondsRealtime(0.5f);

                        // 取消配對
                        Common.Network.MatchController.GetInstance().CancelMatch();

                        yield break;

                    }

                    // 關閉PvP資訊選單
                    pvpInfoMenu.Deactive();

                }

                // 如果是勝利
                if (state.Equals("0"))
                {
                    // Without one of the special info modes, the result screen is requested
                    // directly after its menu is filled.
                    victoryMenu.Refresh(0, 0);
                    battleMenu.gameOverChecker.ShowWinPvPMode();
                }
                else if (state.Equals("1"))
                {
                    loseMenu.Refresh(0, 0);
                    battleMenu.gameOverChecker.ShowLosePvPMode();
                }
                else
                {
                    // A cancel is displayed as a win with zero values.
                    victoryMenu.Refresh(0, 0);
                    battleMenu.gameOverChecker.ShowWinPvPMode();
                }

                yield return new WaitForSecondsRealtime(0.5f);

                // 取消配對
                Common.Network.MatchController.GetInstance().CancelMatch();

                yield break;

            }


            // 取得使用者資訊
            Common.Api.AccountIdentifier accountIdentifier = Common.Api.ApiController.GetInstance().GetCurrentAccountIdentifier();

            // 使用者ID
            string userId = accountIdentifier.userID;

            // 密鑰
            string secret = accountIdentifier.secret;

            // 登入憑證
            string certificate = Common.Api.ApiController.GetInstance().GetCurrentLoginCertificate();

            // PvP模式
            // NOTE: 0是一般匹配 1是天梯匹配
            string pvpMode = "1";

            // 如果是休閒模式
            if (DataController.GetInstance().IsPvPCasualMode())
            {
                // Ranked play sends "1" and casual play sends "0", matching the pvpMode note
                // above; friend matches never reach this point.
                pvpMode = "0";
            }


            // 取得使用者決鬥結果
            Common.Network.ResponseData<Common.Api.PostPvPBattleEndData> resp = new Common.Network.ResponseData<Common.Api.PostPvPBattleEndData>();
            // Blocks until the server answers. resp then holds the status and, on success, the
            // reward count, gold, level, score, score offset and reward used below.
            yield return Common.Api.ApiRequst.GetInstance().PostPvPBattleEnd(userId, secret, certificate, pvpMode, state, resp);

            // 如果失敗的話
            if (resp.Status != (int)Common.Api.ApiStatus.OK)
            {
                // The wrapper handed to the error menu matches the state, so whatever the menu
                // invokes reports the same outcome.
                if (state.Equals("0"))
                {
                    // 顯示錯誤畫面
                    Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, Common.Api.ApiController.GetInstance(), PvPBattleWinRequest);
                }
                else if (state.Equals("1"))
                {
                    // 顯示錯誤畫面
                    Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, Common.Api.ApiController.GetInstance(), PvPBattleLoseRequest);
                }
                else if (state.Equals("2"))
                {
                    // 顯示錯誤畫面
                    Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, Common.Api.ApiController.GetInstance(), PvPBattleCancelRequest);
                }
                else
                {
                    Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                }

                // After a failed request, nothing is stored locally, no result menu is filled and
                // the match is not cancelled here.
                yield break;

            }

            // 修改獎勵次數
            DataController.GetInstance().SetRewardTimes(resp.Data.RewardTimes);

            // 修改金幣數量
            DataController.GetInstance().SetGold(resp.Data.Gold);

            // 修改段位與分數
            DataController.GetInstance().SetLevelAndScore(resp.Data.Level, resp.Data.Score);

            // 如果設定選單是打開的話
            if (settingMenu.IsActive())
            {
                // 關閉設定選單
                settingMenu.Deactive();
            }

            // 如果PvP資訊選單是打開的話
            if (pvpInfoMenu.IsActive())
            {
                // Same five-mode check as the friend path, but here the ranked results use the
                // server's ScoreOffset and Reward instead of zeros.
                PvPInfoMenu.PvPInfoMode mode = pvpInfoMenu.GetCurrentMode();

                // 如果剛剛進入敵人棄戰、紅色隊伍認輸或是出現對戰資料錯誤就直接刷新結果選單
                if (mode == PvPInfoMenu.PvPInfoMode.RedTeamAbstain
                    || mode == PvPInfoMenu.PvPInfoMode.RedTeamSurrender
                    || mode == PvPInfoMenu.PvPInfoMode.BlueTeamAbstain
                    || mode == PvPInfoMenu.PvPInfoMode.BattleDataErrorForVictory
                    || mode == PvPInfoMenu.PvPInfoMode.BattleDataErrorForCancel)
                {
                    // 不顯示讀取
                    pvpInfoMenu.loadingText.SetActive(false);
                    // 顯示確定
                    pvpInfoMenu.okButton.SetActive(true);

                    if (state.Equals("0"))
                    {
                        victoryMenu.Refresh(resp.Data.ScoreOffset, resp.Data.Reward);
                    }
                    else if (state.Equals("1"))
                    {
                        loseMenu.Refresh(resp.Data.ScoreOffset, resp.Data.Reward);
                    }
                    else
                    {
                        // A cancel shows zero values even when the server returned an offset.
                        victoryMenu.Refresh(0, 0);
                    }

                    yield return new WaitForSecondsRealtime(0.5f);

                    // 取消配對
                    Common.Network.MatchController.GetInstance().CancelMatch();

                    yield break;

                }

                // 關閉PvP資訊選單
                pvpInfoMenu.Deactive();
            }

            // 如果是勝利
            if (state.Equals("0"))
            {
                // 刷新勝利選單
                victoryMenu.Refresh(resp.Data.ScoreOffset, resp.Data.Reward);

                // The victory menu is refreshed before the game-over checker is asked to show the
                // win, so it already holds the server's numbers.
                battleMenu.gameOverChecker.ShowWinPvPMode();
            }
            else if (state.Equals("1"))
            {
                // 刷新失敗選單
                loseMenu.Refresh(resp.Data.ScoreOffset, resp.Data.Reward);

                // The lose menu's Refresh shows ScoreOffset as a red deduction and Reward as added
                // coins, unless the player's tier or the mode hides them.
                battleMenu.gameOverChecker.ShowLosePvPMode();
            }
            else
            {
                // 刷新普通選單
                victoryMenu.Refresh(0, 0);
                battleMenu.gameOverChecker.ShowWinPvPMode();
            }


            // Half a second of real time passes before CancelMatch, and it runs only after the
            // result screen has been requested.
            yield return new WaitForSecondsRealtime(0.5f);

            // 取消配對
            Common.Network.MatchController.GetInstance().CancelMatch();

        }
    }
}
