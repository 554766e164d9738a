/*
 * Starts a friend PvP match from the battle panel. A tap first checks the local lineup: the elf
 * count must equal Config.BattleElfNumber and the total consume may not exceed
 * Config.MaxBattleElfConsume. Otherwise an alert animation plays and is hidden after its length. A
 * passing lineup triggers a server PvP check in a coroutine on MainController. Errors or a server
 * version different from Config.Version end the attempt; otherwise battle data is set up for
 * friend PvP and the battle scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;
using Common.Api;
using Common.Error;
using Common.Network;
using Common.Datacache;
using Base;

namespace StartScene.FriendMenu.BattleMenu
{
    public class BattleButton : MonoBehaviour
    {
        /// <summary>
        /// Set once the lineup passes and cleared on each exit of CheckNetAndLoadToBattleScene,
        /// including after the scene load is requested.
        /// </summary>
        public bool checking;

        public void OnClicked()
        {
            if(checking)
            {
                return;
            }

            int fightElfNumber = DataController.GetInstance().GetCurrentFightElfNumber();
            int playElfConsume = DataController.GetInstance().GetPlayElfConsume();

            if(fightElfNumber != Config.BattleElfNumber || playElfConsume > Config.MaxBattleElfConsume)
            {
                // Cancels every pending Invoke on this button, including a CloseAlert from an
                // earlier tap. A repeated tap therefore restarts the alert, which is hidden a full
                // animation length after the latest tap.
                CancelInvoke();
                MainController.GetInstance().battleMenu.ShowAlert();
                float time = MainController.GetInstance().battleMenu.GetAlertAnimationTime();
                Invoke("CloseAlert", time); 
                return;
            }

            checking = true;
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().startFindMatch);
            MainController.GetInstance().StartCoroutine(CheckNetAndLoadToBattleScene());
        }

        public void CloseBattleMenu()
        {
            MainController.GetInstance().battleMenu.Deactive();
        }

        public void CloseAlert()
        {
            MainController.GetInstance().battleMenu.CloseAlert();
        }

        public IEnumerator CheckNetAndLoadToBattleScene()
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            ResponseData<PostAccountPvPCheckData> checkResp = new ResponseData<PostAccountPvPCheckData>();

            yield return ApiRequst.GetInstance().PostAccountPvPCheck(userId, secret, certificate, checkResp);

            // Maintenance, sign-in elsewhere, an expired certificate and network errors leave the
            // error open. Any other non-OK status is closed after 3.5 s of real time before taps
            // are allowed again.
            if(checkResp.Status == (int)ApiStatus.Maintain || checkResp.Status == (int)ApiStatus.SignInOnOtherDevice || checkResp.Status == (int)ApiStatus.CertificateExpired || checkResp.Status == (int)NetworkErrorStatus.NetWorkError)
            {
                ErrorMenu.GetInstance().ShowError(checkResp.Status, null, null);
                checking = false;
                yield break;
            }

            if(checkResp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(checkResp.Status, null, null);
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                checking = false;
                yield break;
            }

            // An error menu still open from an earlier attempt is closed once the check succeeds.
            if(ErrorMenu.GetInstance().IsActive())
            {
                ErrorMenu.GetInstance().Deactive();
            }

            string serverVersion = string.Empty;

            // Picks the server version for the running platform. Android and iOS have their own
            // fields, and every other platform uses Data.Version.
            if(Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("battle with android platform");
                serverVersion = checkResp.Data.AndroidVersion;
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Debug.Log("battle with ios platform");
                serverVersion = checkResp.Data.IOSVersion;
            }
            else
            {
                Debug.Log("battle with common platform");
                serverVersion = checkResp.Data.Version;
            }

            // Any mismatch with Config.Version opens the update panel and stops here without
            // touching battle data.
            if(serverVersion != Config.Version)
            {
                MainController.GetInstance().updateMenu.Active();
                MainController.GetInstance().updateMenu.ZoomIn();
                checking = false;
                yield break;
            }

            MainController.GetInstance().battleMenu.ZoomOut();
            float zoomOutTime = MainController.GetInstance().battleMenu.GetZoomOutTime();
            Invoke("CloseBattleMenu", zoomOutTime);

            // The player's own mid comes from ApiController, and the opponent's from the friend
            // last shown in the battle panel.
            string selfMid = ApiController.GetInstance().GetSelfMid();
            string friendMid = MainController.GetInstance().battleMenu.GetCurrentMid();

            // ResetBattleData replaces battleData with a fresh ChessBattleData before the friend
            // PvP mode is set, so the mode is written onto clean data.
            DataController.GetInstance().ResetBattleData();
            DataController.GetInstance().SetBattleToFriendPvP();
            DataController.GetInstance().SetSelfMid(selfMid);
            DataController.GetInstance().SetFriendMid(friendMid);

            AudioController.GetInstance().StopBackgroundMusic();
            SceneManager.LoadScene(Config.BattleSceneIndex);

            checking = false;
        }
    }
}
