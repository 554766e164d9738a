/*
 * Confirms removal of the friend currently shown in the battle panel. A tap shows the server
 * loading overlay, then either closes the confirmation when there is no friend mid to remove or
 * starts a friend-remove request in a coroutine on ApiController. On success the row is dropped
 * from the local list and the main list is redrawn. The confirmation and battle panels then zoom
 * out and close, and the overlay plays its finish animation before hiding. The loading flag holds
 * off repeat taps until each path clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;
using Common.Api;
using Common.Network;
using Common.Datacache;
using Common.Error;
using Common.Loading;

namespace StartScene.FriendMenu.RemoveMenu
{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// Set when a tap is accepted and cleared on the early return and on every exit of
        /// RemoveFriendByMid.
        /// </summary>
        private bool loading;

        public void OnClicked()
        {
            if(loading)
            {
                return;
            }

            loading = true;

            ServerLoadingMenu.GetInstance().Active();

            // The mid is read from the battle panel, so it is whatever
            // BattleMenuController.Refresh stored last.
            string mid = MainController.GetInstance().battleMenu.GetCurrentMid();
            // Nothing to remove for an empty mid or the player's own row; only the confirmation
            // and the loading overlay close.
            if(mid == string.Empty || mid == "self")
            {
                ServerLoadingMenu.GetInstance().Deactive();
                MainController.GetInstance().removeMenu.ZoomOut();
                float removeZoomOutTime  = MainController.GetInstance().removeMenu.GetZoomOutTime();
                loading = false;
                Invoke("CloseRemoveMenu", removeZoomOutTime);
                return;
            }

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            // The coroutine runs on ApiController, so it keeps going if this panel's object is
            // deactivated during the request.
            ApiController.GetInstance().StartCoroutine(RemoveFriendByMid(mid));
        }

        private void CloseBattleMenu()
        {
            MainController.GetInstance().battleMenu.Deactive();
        }

        private void CloseRemoveMenu()
        {
            MainController.GetInstance().removeMenu.Deactive();
        }

        public IEnumerator RemoveFriendByMid(string mid)
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            ResponseData<PostFriendRemoveData> resp = new ResponseData<PostFriendRemoveData>();

            yield return ApiRequst.GetInstance().PostFriendRemove(userId, secret, certificate, mid, resp);

            // Maintenance, sign-in elsewhere and an expired certificate leave the error open, and
            // any other failure closes after 3.5 s of real time. In every failure case the local
            // list is left unchanged.
            if(resp.Status == (int)ApiStatus.Maintain || resp.Status == (int)ApiStatus.SignInOnOtherDevice || resp.Status == (int)ApiStatus.CertificateExpired)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                loading = false;
                yield break;
            }

            if(resp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status, ApiController.GetInstance(), null);
                ServerLoadingMenu.GetInstance().Deactive();
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }

            // The local list changes only after the server returns OK, so the shown list follows
            // the server's result.
            DataController.GetInstance().RemoveFriendDataFromLocalDatachache(mid);
            MainController.GetInstance().mainMenu.Refresh();

            // Both panels zoom out together, and each is deactivated through Invoke after its own
            // zoom-out length, so the two closes may fire at different times.
            MainController.GetInstance().removeMenu.ZoomOut();
            float time  = MainController.GetInstance().removeMenu.GetZoomOutTime();
            loading = false;
            Invoke("CloseRemoveMenu", time);

            MainController.GetInstance().battleMenu.ZoomOut();
            time  = MainController.GetInstance().battleMenu.GetZoomOutTime();
            Invoke("CloseBattleMenu", time);

            loading = false;
            // The overlay hides only after a 0.5 s pause plus its finish animation's length, both
            // in real time.
            yield return new WaitForSecondsRealtime(0.5f);
            ServerLoadingMenu.GetInstance().PlayFinishAnimation();

            float animTime = ServerLoadingMenu.GetInstance().GetFinishAnimationTime();
            yield return new WaitForSecondsRealtime(animTime);

            ServerLoadingMenu.GetInstance().ResetAnimation();
            ServerLoadingMenu.GetInstance().Deactive();
        }
    }
}
