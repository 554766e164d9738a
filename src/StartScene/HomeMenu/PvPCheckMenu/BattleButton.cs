/*
 * Guards the start of an online match. A tap first checks the team locally, then runs a coroutine
 * that asks the server for a PvP check and shows any error. The coroutine then compares the
 * server's version for this platform with the build's. Only on success does it write the PvP
 * battle data to DataController and load the battle scene. The checking flag blocks further taps
 * while the request is in flight, and it is cleared on every exit from the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;
using Common.Api;
using Common.Error;
using Common.Network;
using Base;

namespace StartScene.HomeMenu.PvPCheckMenu
{
    /// <summary>
    /// Starts an online match once the team is valid, the server check succeeds and the app
    /// version matches the server's.
    /// </summary>
    public class BattleButton : MonoBehaviour
    {
        public bool checking;

        public void OnClicked()
        {
            if(checking)
            {
                return;
            }

            // The team must hold exactly Config.BattleElfNumber fighters with a total consume of
            // at most Config.MaxBattleElfConsume; otherwise only the alert plays.
            if(DataController.GetInstance().GetCurrentFightElfNumber() != Config.BattleElfNumber || DataController.GetInstance().GetPlayElfConsume() > Config.MaxBattleElfConsume)
            {
                // Cancels a CloseAlert still pending from an earlier tap, so repeated taps restart
                // the alert's timer instead of cutting the new alert short.
                CancelInvoke();
                MainController.GetInstance().pvpCheckMenu.ShowAlert();
                Invoke("CloseAlert", MainController.GetInstance().pvpCheckMenu.GetAlertAnimationTime());
                return;
            }

            checking = true;
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().startFindMatch);
            // Runs on MainController so that the request outlives the closing of this button's
            // dialog.
            MainController.GetInstance().StartCoroutine(CheckNetAndLoadToBattleScene());
        }

        public void CloseCheckMenu()
        {
            MainController.GetInstance().pvpCheckMenu.Deactive();
        }

        public void CloseAlert()
        {
            MainController.GetInstance().pvpCheckMenu.CloseAlert();
        }

        public IEnumerator CheckNetAndLoadToBattleScene()
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            ResponseData<PostAccountPvPCheckData> checkResp = new ResponseData<PostAccountPvPCheckData>();
            yield return ApiRequst.GetInstance().PostAccountPvPCheck(accountIdentifier.userID, accountIdentifier.secret, certificate, checkResp);

            // These four statuses leave the error menu open for the player to handle; any other
            // failure, handled below, closes itself after 3.5 s.
            if(checkResp.Status == (int)ApiStatus.Maintain || checkResp.Status == (int)ApiStatus.SignInOnOtherDevice || checkResp.Status == (int)ApiStatus.CertificateExpired || checkResp.Status == (int)NetworkErrorStatus.NetWorkError)
            {
                ErrorMenu.GetInstance().ShowError(checkResp.Status, null, null);
                checking = false;
                yield break;
            }

            if(checkResp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(checkResp.Status, null, null);
                // A realtime wait, so it ignores the time scale.
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                checking = false;
                yield break;
            }

            // Clears an error still showing from an earlier attempt before going on.
            if(ErrorMenu.GetInstance().IsActive())
            {
                ErrorMenu.GetInstance().CloseError();
            }

            string serverVersion = checkResp.Data.Version;
            // Android and iPhone builds compare against their own server version; any other
            // platform uses the general one.
            if(Application.platform == RuntimePlatform.Android)
            {
                serverVersion = checkResp.Data.AndroidVersion;
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                serverVersion = checkResp.Data.IOSVersion;
            }

            // Any server version other than this build's opens the update menu.
            if(serverVersion != Config.Version)
            {
                MainController.GetInstance().updateMenu.Active();
                MainController.GetInstance().updateMenu.ZoomIn();
                checking = false;
                yield break;
            }

            MainController.GetInstance().pvpCheckMenu.ZoomOut();
            Invoke("CloseCheckMenu", MainController.GetInstance().pvpCheckMenu.GetZoomOutTime());

            DataController.GetInstance().ResetBattleData();
            DataController.GetInstance().SetBattleToPvP();
            // The PvP ID comes from this check's response and is kept for the battle scene.
            DataController.GetInstance().SetSelfPvPID(checkResp.Data.PvPID);

            AudioController.GetInstance().StopBackgroundMusic();
            SceneManager.LoadScene(Config.BattleSceneIndex);
            checking = false;
        }
    }
}
