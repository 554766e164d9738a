/*
 * Runs the start scene's launch. A full-screen mask blocks clicks and the preload overlay plays
 * its Load animation while cached user data is read. The code then shows the terms menu or the
 * name menu, or it initialises every menu and reveals the home or friend menu. InitAllMenu also
 * settles a pending PvP result with the server before any menu is shown. Other scripts reach this
 * component through GetInstance to reuse preLoadMenu, InitAllMenu and BeginFromHomeMenu, or to run
 * the PvE and PvA moves into the battle scene. Focus changes are timed, and a long absence clears
 * the login certificate and returns to the login scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PrepareScene;
using Common.Tool;
using Common.Datacache;
using Common.Api;
using Common.Loading;
using Common.Error;
using Common.Network;
using Common.ServerTime;
using Base;

namespace StartScene
{
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// Overlay shown during loading and scene changes. It needs an Animator with Load, FadeIn
        /// and FadeOut states. Its PreLoadMenu component sets the caption in the battle
        /// transitions.
        /// </summary>
        public GameObject preLoadMenu;
        public GameObject baseUIController;
        public GameObject elfMenuController;
        public GameObject homeMenuController;
        public GameObject friendMenuController;
        public GameObject shopMenuController;
        public GameObject settingMenuController;
        public GameObject nameMenu;
        public GameObject checkTermsMenu;

        /// <summary>
        /// Full-screen Image whose raycastTarget flag decides whether clicks reach the UI beneath
        /// it. CloseAllButton and OpenAllButton switch it.
        /// </summary>
        public GameObject mask;
        /// <summary>
        /// Local time from GetLocalNow when focus was last lost. A value of 0 means no loss has
        /// been recorded, and OnApplicationFocus then skips the timeout check.
        /// </summary>
        private int unforcusTime;
        /// <summary>
        /// When false, focus changes are not timed. OnApplicationFocus sets it back to true on the
        /// next focus gain, so a false set through SetNeedRecordUnforcusTime lasts only until the
        /// application is focused again.
        /// </summary>
        private bool needRecordUnforcusTime = true;

        /// <summary>
        /// Searches the loaded scene on every call instead of caching the result, so it returns
        /// null when no active MainController exists.
        /// </summary>
        public static MainController GetInstance()
        {
            return GameObject.FindObjectOfType<MainController>();
        }

        private void Start()
        {
            AudioController.GetInstance().StopLoginSceneMusic();

            // 檢查是否舊連線並方式檢查錯誤
            MatchController.GetInstance().Disconnect();
            // Input is blocked first. LaunchGame unblocks it only after StartLoad has run.
            CloseAllButton();
            preLoadMenu.SetActive(true);
            preLoadMenu.GetComponent<Animator>().Play("Load");
            StartCoroutine(LaunchGame());
        }

        private void OnApplicationFocus(bool isFocus)
        {
            if(needRecordUnforcusTime)
            {
                // Losing focus only records the time and returns. The timeout check below runs on
                // a later focus gain.
                if(isFocus == false)
                {
                    Debug.Log("Application No Focus");
                    unforcusTime = ServerTimeController.GetInstance().GetLocalNow();
                    return;
                }
                // No loss has been recorded yet, so there is no absence to measure.
                if(unforcusTime == 0)
                    return;

                // Example: focus lost at 1000 and regained at 5000 gives a difference of 4000. If
                // Config.ReloginTimeWhenUnforcus is below 4000, the certificate is cleared and the
                // login scene is loaded.
                int currentTime = ServerTimeController.GetInstance().GetLocalNow();

                Debug.Log("On Application Focus");
                Debug.Log("currentTime " + currentTime);
                Debug.Log("unforcusTime " + unforcusTime);

                // 切回來的時候，如果超過 1 小時，就強制登出
                if(currentTime - unforcusTime > Config.ReloginTimeWhenUnforcus)
                {
                    // The certificate is cleared before the scene load, so the old login is not
                    // carried into the login scene.
                    ApiController.GetInstance().ClearCurrentLoginCertificate();
                    SceneManager.LoadScene(Config.LoginSceneIndex);
                }
            }

            // This runs even when recording was off, and it is what turns recording back on after
            // one untimed absence.
            if(isFocus == true)
            {
                needRecordUnforcusTime = true;
            }
        }

        /// <summary>
        /// Turning this off before an action that takes focus keeps that absence from being timed.
        /// It switches itself back on at the next focus gain.
        /// </summary>
        public void SetNeedRecordUnforcusTime(bool isNeed)
        {
            Debug.Log("SetNeedRecordUnforcusTime " + isNeed);
            needRecordUnforcusTime = isNeed;
        }

        /// <summary>
        /// Start launches this coroutine. The end-of-frame wait lets the first frame finish before
        /// loading. OpenAllButton runs whichever branch StartLoad takes, unless the coroutine is
        /// stopped on the way.
        /// </summary>
        public IEnumerator LaunchGame()
        {
            yield return new WaitForEndOfFrame();
            yield return StartLoad();
            OpenAllButton();
        }

        /// <summary>
        /// Picks the first screen. The terms come before the name, so a user who has not accepted
        /// the terms sees the terms menu even without a nickname. Only a user with accepted terms
        /// and a nickname gets the full menu initialisation.
        /// </summary>
        public IEnumerator StartLoad()
        {
            ElfMenu.DataController.GetInstance().LoadData();
            string nickName = DatacacheController.GetInstance().GetUserNickName();
            bool isCheckTerms = DatacacheController.GetInstance().GetUserCheckTerms();

            ClearBattleSetting();
            AudioController.GetInstance().RestartBackgroundMusic();

            if(!isCheckTerms)
            {
                checkTermsMenu.SetActive(true);
                nameMenu.SetActive(false);
                preLoadMenu.SetActive(false);
                yield break;
            }

            // A null or empty nickname both send the user to the name menu. A nickname of a single
            // space does not.
            if(nickName == null || nickName == string.Empty)
            {
                nameMenu.SetActive(true);
                checkTermsMenu.SetActive(false);
                preLoadMenu.SetActive(false);
            }
            else
            {
                yield return InitAllMenu();
                // The friend menu opens when the home data reports a friend PvP. Otherwise the
                // home menu opens.
                if(HomeMenu.DataController.GetInstance().IsPlayFriendPvP())
                {
                    yield return BeginFromFriendMenu();
                }
                else
                {
                    yield return BeginFromHomeMenu();
                }
            }
        }

        /// <summary>
        /// The home menu is activated behind the still-visible overlay and deactivated after 1.5 s.
        /// The overlay then fades for the FadeIn clip's length. Only after that is the home menu
        /// reactivated, slid in, and asked to show its learning-stage, Elo and PvP-unlock notices.
        /// The total delay is 1.5 s plus the FadeIn length.
        /// </summary>
        public IEnumerator BeginFromHomeMenu()
        {
            // Highlights the home button in the base UI so it matches the menu being opened.
            baseUIController.GetComponent<BaseUI.MainController>().SetHomeMenuButtonOn();
            homeMenuController.GetComponent<HomeMenu.MainController>().Active();

            yield return new WaitForSeconds(1.5f);
            homeMenuController.GetComponent<HomeMenu.MainController>().Deactive();
            preLoadMenu.GetComponent<Animator>().Play("FadeIn");
            // The wait matches the FadeIn length as AnimationTool reports it, so the overlay is
            // hidden only after the fade has played.
            float playAnimationTime = AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeIn");
            yield return new WaitForSeconds(playAnimationTime);

            preLoadMenu.SetActive(false);
            homeMenuController.GetComponent<HomeMenu.MainController>().Active();
            homeMenuController.GetComponent<HomeMenu.MainController>().MoveIn();
            homeMenuController.GetComponent<HomeMenu.MainController>().CheckAndShowLearningStage();
            homeMenuController.GetComponent<HomeMenu.MainController>().CheckAndShowEloInfo();
            homeMenuController.GetComponent<HomeMenu.MainController>().CheckAndShowUnlockPvPMessage();

        }

        /// <summary>
        /// Same sequence as BeginFromHomeMenu, but for the friend menu and without the notice
        /// checks.
        /// </summary>
        public IEnumerator BeginFromFriendMenu()
        {
            baseUIController.GetComponent<BaseUI.MainController>().SetFriendMenuButtonOn();
            friendMenuController.GetComponent<FriendMenu.MainController>().Active();

            yield return new WaitForSeconds(1.5f);
            friendMenuController.GetComponent<FriendMenu.MainController>().Deactive();
            preLoadMenu.GetComponent<Animator>().Play("FadeIn");
            float playAnimationTime = AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeIn");
            yield return new WaitForSeconds(playAnimationTime);

            preLoadMenu.SetActive(false);
            friendMenuController.GetComponent<FriendMenu.MainController>().Active();
            friendMenuController.GetComponent<FriendMenu.MainController>().MoveIn();
        }

        /// <summary>
        /// Each menu is activated, then initialised, then deactivated. Activating first lets Unity
        /// run a menu's Awake and OnEnable before its Init. The base UI is initialised but is
        /// neither activated nor deactivated here. The pending battle result is settled last
        /// because it refreshes the base and home menus, which must already be initialised.
        /// </summary>
        public IEnumerator InitAllMenu()
        {
            yield return new WaitForSeconds(0.1f);
            nameMenu.SetActive(false);
            checkTermsMenu.SetActive(false);
            elfMenuController.GetComponent<ElfMenu.MainController>().Active();
            friendMenuController.GetComponent<FriendMenu.MainController>().Active();
            homeMenuController.GetComponent<HomeMenu.MainController>().Active();
            shopMenuController.GetComponent<ShopMenu.MainController>().Active();
            settingMenuController.GetComponent<SettingMenu.MainController>().Active();

            baseUIController.GetComponent<BaseUI.MainController>().Init();
            elfMenuController.GetComponent<ElfMenu.MainController>().Init();
            friendMenuController.GetComponent<FriendMenu.MainController>().Init();
            homeMenuController.GetComponent<HomeMenu.MainController>().Init();
            shopMenuController.GetComponent<ShopMenu.MainController>().Init();
            settingMenuController.GetComponent<SettingMenu.MainController>().Init();

            elfMenuController.GetComponent<ElfMenu.MainController>().Deactive();
            friendMenuController.GetComponent<FriendMenu.MainController>().Deactive();
            homeMenuController.GetComponent<HomeMenu.MainController>().Deactive();
            shopMenuController.GetComponent<ShopMenu.MainController>().Deactive();
            settingMenuController.GetComponent<SettingMenu.MainController>().Deactive();

            yield return CheckAndFinishLastBattle();
        }

        /// <summary>
        /// Plays the overlay's FadeIn for its length and then hides it, the same ending
        /// BeginFromHomeMenu uses.
        /// </summary>
        public IEnumerator ClosePreLoadMenu()
        {
            preLoadMenu.GetComponent<Animator>().Play("FadeIn");
            float playAnimationTime = AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeIn");
            yield return new WaitForSeconds(playAnimationTime);
            preLoadMenu.SetActive(false);
        }

        /// <summary>
        /// Covers the screen with the overlay and plays FadeOut for its clip length. It then plays
        /// Load for a fixed 1.5 s before loading the battle scene. BattlePvA does the same with a
        /// different caption passed to Refresh.
        /// </summary>
        public IEnumerator BattlePvE()
        {
            preLoadMenu.SetActive(true);
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().Refresh("載入中");
            preLoadMenu.GetComponent<Animator>().Play("FadeOut");
            float playAnimationTime = AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeOut");
            yield return new WaitForSeconds(playAnimationTime);

            preLoadMenu.GetComponent<Animator>().Play("Load");
            yield return new WaitForSeconds(1.5f);
            SceneManager.LoadScene(Config.BattleSceneIndex);
        }

        public IEnumerator BattlePvA()
        {
            preLoadMenu.SetActive(true);
            preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().Refresh("AI準備中");
            preLoadMenu.GetComponent<Animator>().Play("FadeOut");
            float playAnimationTime = AnimationTool.GetInstance().GetAnimationTime(preLoadMenu.GetComponent<Animator>(), "FadeOut");
            yield return new WaitForSeconds(playAnimationTime);

            preLoadMenu.GetComponent<Animator>().Play("Load");
            yield return new WaitForSeconds(1.5f);
            SceneManager.LoadScene(Config.BattleSceneIndex);
        }

        /// <summary>
        /// A stored last-opponent Elo of 0 means no battle is left to settle, so nothing is sent.
        /// Otherwise the battle end is posted with the current account identifier and certificate.
        /// </summary>
        public IEnumerator CheckAndFinishLastBattle()
        {
            var dataController = HomeMenu.DataController.GetInstance();
            var lastOpponentElo = dataController.GetLastBattleOpponentElo();
            if(lastOpponentElo == 0)
            {
                yield break;
            }

            var accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            var userId = accountIdentifier.userID;
            var secret = accountIdentifier.secret;
            var certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            var resp = new ResponseData<PostPvPBattleEndData>();//For the server API
            yield return ApiRequst.GetInstance().PostPvPBattleEnd(userId, secret, certificate, "1", "1", resp);
            // On failure the error is shown, and the coroutines of both ApiController and this
            // component are stopped. The chain from StartLoad, or from the name menu's coroutine
            // on ApiController, therefore never reaches a menu. When it runs under LaunchGame,
            // OpenAllButton is also not reached and the mask keeps blocking clicks.
            if(resp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status);
                ApiController.GetInstance().StopAllCoroutines();
                StopAllCoroutines();
                yield break;
            }

            int scoreOffset = resp.Data.ScoreOffset;
            // Clearing the stored Elo makes the next call return at the zero check. Gold, level,
            // score and reward times are updated from the reply before the base and home menus
            // redraw and the score offset is shown.
            dataController.clearLastBattleOpponentElo();
            dataController.SetGold(resp.Data.Gold);
            dataController.SetLevelandScore(resp.Data.Level, resp.Data.Score);
            dataController.SetRewardTimes(resp.Data.RewardTimes);
            baseUIController.GetComponent<BaseUI.MainController>().Refresh();
            homeMenuController.GetComponent<HomeMenu.MainController>().Refresh();
            homeMenuController.GetComponent<HomeMenu.MainController>().SetEloAdjustInfoValue(scoreOffset);

        }

        /// <summary>
        /// Stops the battle music and the finding-match sound so neither plays on in the start
        /// scene.
        /// </summary>
        public void ClearBattleSetting()
        {
            ChessBattleData battleData = HomeMenu.DataController.GetInstance().GetBattleData();
            battleData = null;
            AudioController.GetInstance().StopMusic(AudioController.GetInstance().battle01Music);
            AudioController.GetInstance().StopSound(AudioController.GetInstance().findingMatch);
        }

        /// <summary>
        /// With raycastTarget on, the mask catches every click, so buttons beneath it cannot be
        /// pressed. OpenAllButton turns it off again.
        /// </summary>
        public void CloseAllButton()
        {
            mask.GetComponent<Image>().raycastTarget = true;
        }

        public void OpenAllButton()
        {
            mask.GetComponent<Image>().raycastTarget = false;
        }

    }
}
