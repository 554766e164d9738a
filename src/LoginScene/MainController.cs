/*
 * Drives the login scene from the splash screen to an interactive login menu. Start hides every
 * menu, then takes one of two paths. If ApiController already holds a certificate and an account
 * identifier, it goes straight to ShowAnimation. Otherwise it runs LoginFromServer, which chains
 * the version check, account creation or file load, login, CheckAndHandlePendingReceipts,
 * PreloadFromServer and finally ShowAnimation. Each network step stops at the first failing status
 * and hands control to ErrorMenu or to an account menu, so later steps only run after earlier ones
 * succeed. OnApplicationFocus restarts the server flow through Reload once focus has been lost for
 * longer than Config.ReloginTimeWhenUnforcus.
 */
using System.Collections;
using UnityEngine;
using Common.Tool;
using Common.Api;
using Common.Network;
using Common.FileIO;
using Common.ServerTime;
using Common.Error;
using Common.Datacache;
using System.Collections.Generic;
using Base;

namespace LoginScene
{
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// Menu controllers and the splash that Start and Reload switch off first, so only the
        /// splash shows until a flow activates a menu.
        /// </summary>
        public GameObject splash;
        public LoginMenu.LoginMenuController loginMenu;
        public UpdateMenu.UpdateMenuController updateMenu;
        public NetErrorMenu.NetErrorMenuController netErrorMenu;
        public SettingMenu.SettingMenuController settingMenu;
        public AccountMissingErrorMenu.AccountMissingErrorMenuController accountMissingErrorMenu;
        public AccountFileDamagedMenu.AccountFileDamagedMenuController accountFileDamagedMenu;
        public GameObject preLoadMenu;

        /// <summary>
        /// Local time from ServerTimeController at the most recent focus loss; 0 means focus has
        /// not been lost since the scene loaded, which makes OnApplicationFocus ignore that first
        /// focus event.
        /// </summary>
        private int unforcusTime;

        /// <summary>
        /// Searches the scene with FindObjectOfType on every call, so it returns null when no
        /// MainController exists; callers pay the search cost on each use.
        /// </summary>
        public static MainController GetInstance()
        {
            return FindObjectOfType<MainController>();
        }

        void Start()
        {
            // Sound
            PrepareScene.AudioController.GetInstance().StopBackgroundMusic();
            PrepareScene.AudioController.GetInstance().StopBattle01Music();
            PrepareScene.AudioController.GetInstance().StopLoginSceneMusic();

            // Every music track and the findingMatch sound are stopped here, so the login music
            // that ShowAnimation starts at its end is the only audio left.
            PrepareScene.AudioController.GetInstance().StopSound(PrepareScene.AudioController.GetInstance().findingMatch);
            // Sound

            // Defaultly hide all menu.
            splash.SetActive(true);
            accountMissingErrorMenu.Deactive();
            accountFileDamagedMenu.Deactive();
            settingMenu.Deactive();
            updateMenu.Deactive();
            loginMenu.Deactive();
            netErrorMenu.Deactive();

            // Check login status
            // - Yes: show login menu without download data.
            // - No: download data from server then show login menu.
            AccountIdentifier identifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            // The || chain tests identifier for null before reading its fields. Any null or empty
            // value among the four forces the full server login instead of the cached session.
            if (certificate == null || certificate == string.Empty || identifier == null || identifier.userID == string.Empty || identifier.secret == string.Empty)
            {
                Debug.Log("LoginFromServer");
                StartCoroutine(LoginFromServer());
            }
            else
            {
                Debug.Log("ShowAnimation");
                StartCoroutine(ShowAnimation());
            }
        }

        /// <summary>
        /// Restarts the server flow from the splash without the cached-session shortcut that Start
        /// has; OnApplicationFocus calls it after a long absence.
        /// </summary>
        public void Reload()
        {
            // Sound
            PrepareScene.AudioController.GetInstance().StopBackgroundMusic();
            PrepareScene.AudioController.GetInstance().StopBattle01Music();
            PrepareScene.AudioController.GetInstance().StopLoginSceneMusic();

            PrepareScene.AudioController.GetInstance().StopSound(PrepareScene.AudioController.GetInstance().findingMatch);
            // Sound

            // Defaultly hide all menu.
            splash.SetActive(true);
            settingMenu.Deactive();
            updateMenu.Deactive();
            loginMenu.Deactive();
            netErrorMenu.Deactive();

            // Download data from server then show login menu.
            StartCoroutine(LoginFromServer());
            // StartCoroutine runs LoginFromServer synchronously up to its first yield before these
            // two account menus are hidden.
            accountMissingErrorMenu.Deactive();
            accountFileDamagedMenu.Deactive();
        }

        /// <summary>
        /// Unity focus callback. For example, with a limit of 300, an unfocus at 1000 and a refocus
        /// at 1400 gives 400 &gt; 300 and triggers Reload; a refocus at 1200 gives 200 and does
        /// nothing.
        /// </summary>
        void OnApplicationFocus(bool isFocus)
        {
            if (!isFocus)
            {
                Debug.Log("Application No Focus");
                unforcusTime = ServerTimeController.GetInstance().GetLocalNow();
            }
            else
            {
                // if is initialize, do nothing.
                if (unforcusTime == 0)
                {
                    return;
                }
                int currentTime = ServerTimeController.GetInstance().GetLocalNow();
                Debug.Log("On Application Focus");
                Debug.Log("currentTime " + currentTime);
                Debug.Log("unforcusTime " + unforcusTime);
                if (currentTime - unforcusTime > Config.ReloginTimeWhenUnforcus)
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// On each failed request this shows ErrorMenu with this controller and LoginFromServer as
        /// the callback, then ends the coroutine. On success it leaves the current account, mail
        /// and certificate set in ApiController before handing off to the pending-receipt check and
        /// the preload.
        /// </summary>
        public IEnumerator LoginFromServer()
        {
            ErrorMenu errorMenu = ErrorMenu.GetInstance();

            ResponseData<GetServerVersionData> serverVersionResp = new ResponseData<GetServerVersionData>();
            // Status and Data are read from serverVersionResp after the yield, so the request
            // fills the object passed in; the same pattern holds for every ResponseData below.
            yield return ApiRequst.GetInstance().GetServerVersion(serverVersionResp);

            //Check Version
            if (serverVersionResp.Status != (int)ApiStatus.OK)
            {
                // show stauts error
                errorMenu.ShowError(serverVersionResp.Status, this, LoginFromServer);
                yield break;
            }
            string serverVersion = string.Empty;

            // Android and iOS builds compare against their own server version field; every other
            // platform, the editor included, uses the generic Version.
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("android platform");
                serverVersion = serverVersionResp.Data.AndroidVersion;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Debug.Log("ios platform");
                serverVersion = serverVersionResp.Data.IOSVersion;
            }
            else
            {
                Debug.Log("common platform");
                serverVersion = serverVersionResp.Data.Version;
            }

            // The client version is hard-coded; any server value that differs, older or newer,
            // blocks login behind the update menu. ApplicationBlockController shows the same
            // Config.Version.
            if (serverVersionResp.Status == (int)ApiStatus.OK && serverVersion != Config.Version)
            {
                // Show update menu.
                updateMenu.Active();
                updateMenu.ZoomIn();
                yield break;
            }

            // UserID Part
            // 1. Check file exist? if not exist, request new userID and secret and posstLogin. 
            string accounInfoFilePath = ApiController.GetInstance().GetAccountInfoFilePath();
            string pathToAccounInfoFile = FileController.GetInstance().GetPersistentDataPath(accounInfoFilePath);
            bool accounInfoFileExist = FileController.GetInstance().CheckFileExist(pathToAccounInfoFile);
            // A missing file is checked again twice, 0.5 s apart, so the flow waits up to 1 s for
            // the file to appear before it creates a new account.
            if (!accounInfoFileExist)
            {
                yield return new WaitForSeconds(0.5f);
                accounInfoFileExist = FileController.GetInstance().CheckFileExist(pathToAccounInfoFile);
                if (!accounInfoFileExist)
                {
                    yield return new WaitForSeconds(0.5f);
                    accounInfoFileExist = FileController.GetInstance().CheckFileExist(pathToAccounInfoFile);
                }
            }

            if (!accounInfoFileExist)
            {
                // New-account path: request a userID/secret pair, pause 1.5 s, confirm the pair
                // with the server, and only then store it as the prepare-login identifier.
                ResponseData<GetAccountNewData> accountNewResp = new ResponseData<GetAccountNewData>();
                yield return ApiRequst.GetInstance().GetAccountNew(accountNewResp);
                if (accountNewResp.Status != (int)ApiStatus.OK)
                {
                    // show stauts error
                    errorMenu.ShowError(accountNewResp.Status, this, LoginFromServer);
                    yield break;
                }

                yield return new WaitForSeconds(1.5f);

                // Send userid and secret data to server to make sure this pair is valid.
                ResponseData<object> accountNewConfirmResp = new ResponseData<object>();
                // This sends the pair that was just issued. If the confirmation fails, the pair is
                // never stored and the flow ends at the error menu.
                yield return ApiRequst.GetInstance().PostAccountNewConfirm(accountNewResp.Data.UserID, accountNewResp.Data.Secret, accountNewConfirmResp);
                if (accountNewConfirmResp.Status != (int)ApiStatus.OK)
                {
                    // show stauts error
                    errorMenu.ShowError(accountNewConfirmResp.Status, this, LoginFromServer);
                    yield break;
                }

                // Save to ApiController but not current id.
                ApiController.GetInstance().SetPrepareLoginAccountIdentifier(accountNewResp.Data.UserID, accountNewResp.Data.Secret);
            }
            else
            {
                // 2. Load userID and secret from file.
                ApiController.GetInstance().LoadAccountInfoFromFile();
            }

            // 3. Get userID and secret from apiController.
            AccountIdentifier prepareLoginAccount = ApiController.GetInstance().GetPrepareLoginAccountIdentifier();
            // Both branches feed the prepare-login identifier. An empty userID here opens the
            // damaged-file menu and stops the login before any request is sent.
            if (prepareLoginAccount.userID == string.Empty)
            {
                accountFileDamagedMenu.Active();
                accountFileDamagedMenu.ZoomIn();
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
            // 4. send userID and secret.

            ResponseData<PostAccountLoginData> loginResp = new ResponseData<PostAccountLoginData>();
            yield return ApiRequst.GetInstance().PostAccountLogin(prepareLoginAccount.userID, prepareLoginAccount.secret, loginResp);
            // InvalidAccountAndPassword is checked before the generic failure, so a rejected
            // stored account opens the account-missing menu showing its userID instead of
            // ErrorMenu.
            if (loginResp.Status == (int)ApiStatus.InvalidAccountAndPassword)
            {
                accountMissingErrorMenu.Active();
                accountMissingErrorMenu.ZoomIn();
                accountMissingErrorMenu.Refresh(prepareLoginAccount.userID);
                yield break;
            }

            if (loginResp.Status != (int)ApiStatus.OK)
            {
                errorMenu.ShowError(loginResp.Status, this, LoginFromServer);
                yield break;
            }

            // Login Success
            if (errorMenu.IsActive())
            {
                // An error shown by an earlier failed attempt may still be open; it is closed once
                // login succeeds.
                errorMenu.CloseError();
            }
            // The certificate stored here is what CheckAndHandlePendingReceipts, PreloadFromServer
            // and BindMail send with their requests.
            ApiController.GetInstance().SetCurrentLoginMail(loginResp.Data.Mail);
            ApiController.GetInstance().SetCurrentLoginCertificate(loginResp.Data.Certificate);
            // 5. if success, set userID and secret to current userid.
            ApiController.GetInstance().SetCurrentAccountIdentifier(prepareLoginAccount.userID, prepareLoginAccount.secret);
            // 6. if success, save userID and secret to file.
            ApiController.GetInstance().SaveAccountIdentifierToFile();

            // Both the pending-receipt check and the preload read the current identifier and
            // certificate from ApiController, so they must run after the Set calls above.
            yield return CheckAndHandlePendingReceipts();

            yield return PreloadFromServer();
        }

        // 處理購買沒完成的付款
        public IEnumerator CheckAndHandlePendingReceipts()
        {
            // Sends each stored receipt to the server again, one request per second. A receipt
            // stays pending only if its status is -1, 212, 300 or 101; any other status, OK
            // included, drops it. Receipts whose productType is neither "diamond" nor "gift" are
            // neither sent nor kept, so they leave the file when it is rewritten or cleared.
            AllPendingReceiptsData allPendingData = DatacacheController.GetInstance().GetPendingReceiptsFromFile();
            List<PendingReceiptData> stillFailData = new List<PendingReceiptData>();

            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            // Example: with a diamond receipt answered OK, a gift receipt answered 212 and a third
            // of another type, only the gift receipt is written back.
            for (int i = 0; i < allPendingData.receipts.Length; i++)
            {
                Debug.Log("receipt i : " + allPendingData.receipts[i].receipt);
                if (allPendingData.receipts[i].productType == "diamond")
                {
                    ResponseData<PostBuyDiamondData> resp = new ResponseData<PostBuyDiamondData>();
                    yield return ApiRequst.GetInstance().PostBuyDiamond(userId, secret, certificate, allPendingData.receipts[i].receipt, resp);
                    if (resp.Status == -1 || resp.Status == 212 || resp.Status == 300 || resp.Status == 101)
                    {
                        stillFailData.Add(allPendingData.receipts[i]);
                    }
                    // Real-time waits keep the one-second spacing between purchase requests even
                    // when Time.timeScale is 0.
                    yield return new WaitForSecondsRealtime(1f);
                }
                else if (allPendingData.receipts[i].productType == "gift")
                {
                    ResponseData<PostBuyGiftData> resp = new ResponseData<PostBuyGiftData>();
                    yield return ApiRequst.GetInstance().PostBuyGift(userId, secret, certificate, allPendingData.receipts[i].receipt, resp);
                    if (resp.Status == -1 || resp.Status == 212 || resp.Status == 300 || resp.Status == 101)
                    {
                        stillFailData.Add(allPendingData.receipts[i]);
                    }
                    yield return new WaitForSecondsRealtime(1f);
                }
            }

            // The file is rewritten with only the receipts that still fail, or cleared when none
            // remain.
            if (stillFailData.Count > 0)
            {
                AllPendingReceiptsData allPendingDataFromServer = new AllPendingReceiptsData();
                allPendingDataFromServer.receipts = stillFailData.ToArray();
                DatacacheController.GetInstance().WritePendingReceiptsToFile(allPendingDataFromServer);
            }
            else
            {
                DatacacheController.GetInstance().ClearPendingReceiptsFromFile();
            }
            
        }

        /// <summary>
        /// Fetches basic info, basic elf data and the friend list in that order, with 0.5 s
        /// real-time gaps. Any failure shows ErrorMenu with PreloadFromServer as the callback.
        /// DatacacheController is filled only once all three responses are usable.
        /// </summary>
        public IEnumerator PreloadFromServer()
        {
            ErrorMenu errorMenu = ErrorMenu.GetInstance();
            AccountIdentifier currentAccount = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            ResponseData<PostBasicInfoData> basicInfoResp = new ResponseData<PostBasicInfoData>();
            yield return ApiRequst.GetInstance().PostBasicInfo(currentAccount.userID, currentAccount.secret, certificate, basicInfoResp);
            if (basicInfoResp.Status != (int)ApiStatus.OK)
            {
                errorMenu.ShowError(basicInfoResp.Status, this, PreloadFromServer);
                yield break;
            }

            yield return new WaitForSecondsRealtime(0.5f);

            ResponseData<PostBasicElfData> basicElfResp = new ResponseData<PostBasicElfData>();
            yield return ApiRequst.GetInstance().PostBasicElf(currentAccount.userID, currentAccount.secret, certificate, basicElfResp);
            if (basicElfResp.Status != (int)ApiStatus.OK)
            {
                errorMenu.ShowError(basicElfResp.Status, this, PreloadFromServer);
                yield break;
            }

            yield return new WaitForSecondsRealtime(0.5f);

            ResponseData<PostFriendListData> friendListResp = new ResponseData<PostFriendListData>();
            yield return ApiRequst.GetInstance().PostFriendList(currentAccount.userID, currentAccount.secret, certificate, friendListResp);
            // YouDontHaveFriend and YouDontHaveBindMail are accepted; for them Data is replaced
            // below with an empty friend list and an empty SelfMID, so SetSelfMid and the
            // friend-list loader receive a built object.
            if (friendListResp.Status != (int)ApiStatus.OK && friendListResp.Status != (int)ApiStatus.YouDontHaveFriend && friendListResp.Status != (int)ApiStatus.YouDontHaveBindMail)
            {
                errorMenu.ShowError(friendListResp.Status, this, PreloadFromServer);
                yield break;
            }
            if (friendListResp.Status == (int)ApiStatus.YouDontHaveFriend || friendListResp.Status == (int)ApiStatus.YouDontHaveBindMail)
            {
                friendListResp.Data = new PostFriendListData();
                friendListResp.Data.FriendList = new FriendApiData[0];
                friendListResp.Data.SelfMID = string.Empty;
            }

            if (errorMenu.IsActive())
            {
                errorMenu.CloseError();
            }

            // Preload Part
            ApiController.GetInstance().SetSelfMid(friendListResp.Data.SelfMID);
            // Load DatacacheController from local
            DatacacheController.GetInstance().LoadPreferenceFromFile();
            // Local preferences are loaded before the three server responses are applied to the
            // cache.
            DatacacheController.GetInstance().LoadDataFromBasicInfoData(basicInfoResp.Data);
            DatacacheController.GetInstance().LoadDataFromBasicElfData(basicElfResp.Data);
            DatacacheController.GetInstance().LoadDataFromFriendListData(friendListResp.Data);

            yield return ShowAnimation();
        }

        /// <summary>
        /// The touch block is on while the menu moves in and turned off only after the move-in time
        /// plus 0.35 s.
        /// </summary>
        public IEnumerator ShowAnimation()
        {
            // The splash fades out fully before the menu appears; the wait length is the FadeOut
            // clip length read through AnimationTool.
            splash.GetComponent<Animator>().Play("FadeOut");
            float fadeOutTime = AnimationTool.GetInstance().GetAnimationTime(splash.GetComponent<Animator>(), "FadeOut");
            yield return new WaitForSeconds(fadeOutTime);
            // hide splash and show the login menu
            splash.SetActive(false);

            // The touch block takes every tap while the menu moves in.
            loginMenu.EnableTouchBlock();
            loginMenu.Active();
            loginMenu.MoveIn();

            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().loginSceneBallFallDown);

            //for ball fell down audio
            yield return new WaitForSeconds(0.35f); 
            PrepareScene.AudioController.GetInstance().PlayLoginSceneMusic();

            // wait for moving in to end.
            float moveInTime = loginMenu.GetMoveInTime();
            // Traced from MoveIn: a 0.35 s sound wait, then moveInTime, then 0.35 s more. With a
            // 1.0 s move-in, the block lifts 1.7 s after MoveIn. These waits follow
            // Time.timeScale, unlike the real-time waits in the preload.
            yield return new WaitForSeconds(moveInTime);
            // Open button block here.
            yield return new WaitForSeconds(0.35f);
            loginMenu.DisableTouchBlock();
        }
    }
}
