/*
 * Handles the add-friend confirm button. It validates the entered mail through AddMenuController,
 * then sends a friend-add request in a coroutine while the server loading overlay is shown. On
 * success the new friend goes into the local friend list, the main list is redrawn, and the add
 * panel zooms out and closes. The loading flag blocks repeat taps from an accepted tap until the
 * request's outcome clears it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;
using Common.Network;
using Common.Api;
using Common.Datacache;
using Common.Error;
using Common.Loading;

namespace StartScene.FriendMenu.AddMenu
{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// True from an accepted tap until the request ends. It is cleared on failed validation and
        /// on every exit of AddFriendByMail.
        /// </summary>
        private bool loading;

        public void OnClicked()
        {
            if(loading)
            {
                return;
            }

            loading = true;
            AddMenuController addMenu = MainController.GetInstance().addMenu;

            bool canAddFriend = addMenu.CheckInputAndShowAlert();
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            if(canAddFriend)
            {
                string mail = addMenu.GetMail();

                ServerLoadingMenu.GetInstance().Active();
                // Started on ApiController, so the coroutine belongs to that object and does not
                // stop if this button's object is deactivated.
                ApiController.GetInstance().StartCoroutine(AddFriendByMail(mail));
            }
            else
            {
                loading = false;
            }
        }

        private void CloseAddMenu()
        {
            MainController.GetInstance().addMenu.Deactive();
        }

        public IEnumerator AddFriendByMail(string mail)
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            ResponseData<PostFriendAddData> resp = new ResponseData<PostFriendAddData>();

            yield return ApiRequst.GetInstance().PostFriendAdd(userId, secret, certificate, mail, resp);

            // Maintenance, sign-in on another device and an expired certificate go to ShowError
            // with a null second argument, and the error is left open. Any other failure passes
            // ApiController and is closed after 3.5 seconds.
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
                // WaitForSecondsRealtime ignores Time.timeScale, so the 3.5 s delay holds even
                // when game time is paused.
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }

            // Copies the new friend's fields into a FriendData. AddFriendDataToLocalDatachache
            // skips it if that mid is already listed, and mainMenu.Refresh then re-sorts and
            // redraws the list.
            FriendData friendData = new FriendData();
            friendData.mid = resp.Data.NewFriend.MID;
            friendData.name = resp.Data.NewFriend.Name;
            friendData.level = resp.Data.NewFriend.Level;
            friendData.score = resp.Data.NewFriend.Score;

            ApiController.GetInstance().SetSelfMid(resp.Data.SelfMID);
            DataController.GetInstance().AddFriendDataToLocalDatachache(friendData);
            MainController.GetInstance().mainMenu.Refresh();

            MainController.GetInstance().addMenu.ZoomOut();
            float time = MainController.GetInstance().addMenu.GetZoomOutTime();
            Invoke("CloseAddMenu", time);

            // Cleared before the finish animation, so a new add can start while the overlay plays
            // out. The overlay hides only after a 0.5 s pause plus the finish animation's length.
            loading = false;
            yield return new WaitForSecondsRealtime(0.5f);
            ServerLoadingMenu.GetInstance().PlayFinishAnimation();

            float animTime = ServerLoadingMenu.GetInstance().GetFinishAnimationTime();
            yield return new WaitForSecondsRealtime(animTime);

            ServerLoadingMenu.GetInstance().ResetAnimation();
            ServerLoadingMenu.GetInstance().Deactive();
            
        }
    }
}
