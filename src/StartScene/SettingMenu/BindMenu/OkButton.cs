/*
 * Sends the bind-mail request. OnClicked validates all three boxes through BindMenuController and,
 * if they pass, starts BindMail on ApiController with the entered mail and password. BindMail
 * posts them with the current account identifier and certificate and reports failures through
 * ErrorMenu. On success it records the mail as the current login mail, refreshes, and plays
 * ServerLoadingMenu's finish animation. The loading flag keeps repeated clicks out until one of
 * these paths ends.
 */
using System.Collections;
using UnityEngine;
using Common.Api;
using Common.Tool;
using Common.Loading;
using Common.Error;

namespace StartScene.SettingMenu.BindMenu
{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// Set on the first accepted click. It is cleared on invalid input and at the end of every
        /// BindMail path.
        /// </summary>
        bool loading = false;

        public void OnClicked()
        {
            if(loading == true) return;
            loading = true;

            var bindMenu = MainController.GetInstance().bindMenu;
            bool isValid = bindMenu.CheckInputAndShowAlert();
            if(isValid)
            {
                string mail = bindMenu.GetMail();
                string password = bindMenu.GetPassword();
                ServerLoadingMenu.GetInstance().Active();
                // Started on ApiController, so the request does not depend on this button's
                // GameObject staying active.
                ApiController.GetInstance().StartCoroutine(BindMail(mail, password));
            }
            else
            {
                loading = false;
            }
        }

        public IEnumerator BindMail(string mail, string password)
        {
            var accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            var userId = accountIdentifier.userID;
            var secret = accountIdentifier.secret;
            var certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            var resp = new Common.Network.ResponseData<object>();//For the server API
            yield return ApiRequst.GetInstance().PostAccountBindMail(userId, secret, certificate, mail, password, resp);

            // 違反規定(含非法字)
            if(resp.Status == (int)ApiStatus.Maintain || resp.Status == (int)ApiStatus.SignInOnOtherDevice || resp.Status == (int)ApiStatus.CertificateExpired)
            {
                // For maintenance, sign-in on another device or an expired certificate, the error
                // is left open. Other failures close it after 3.5 real seconds.
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status);
                ServerLoadingMenu.GetInstance().Deactive();
                loading = false;
                yield break;
            }
            else if(resp.Status != (int)ApiStatus.OK)
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, ApiController.GetInstance());
                ServerLoadingMenu.GetInstance().Deactive();
                yield return new WaitForSecondsRealtime(3.5f);
                Common.Error.ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }

            // Success
            yield return new WaitForSecondsRealtime(0.5f);
            // The mail is recorded only after the server has accepted the bind.
            ApiController.GetInstance().SetCurrentLoginMail(mail);

            if(Common.Error.ErrorMenu.GetInstance().IsActive())
            {
                Common.Error.ErrorMenu.GetInstance().CloseError();
            }
            MainController.GetInstance().Refresh();
            yield return new WaitForSecondsRealtime(0.5f);

            ServerLoadingMenu.GetInstance().PlayFinishAnimation();
            float animTime = ServerLoadingMenu.GetInstance().GetFinishAnimationTime();
            // Waits the finish animation's reported length in real time before resetting it and
            // hiding the loading menu.
            yield return new WaitForSecondsRealtime(animTime);
            ServerLoadingMenu.GetInstance().ResetAnimation();
            ServerLoadingMenu.GetInstance().Deactive();
            loading = false;
        }

    }
}
