/*
 * Submits the bind-mail form. OnClicked validates through BindMailBlockController, shows
 * ServerLoadingMenu and starts BindMail, which posts the mail and password with the current
 * account and certificate. The loading flag blocks repeat clicks until the request path ends. On
 * success, the current login mail is updated and the main and login blocks are refreshed before
 * the main block is shown.
 */
using UnityEngine;
using Common.Network;
using Common.Loading;
using Common.Api;
using Common.Error;
using System.Collections;

namespace LoginScene.SettingMenu.BindMailBlock
{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// True from a click until validation fails or BindMail finishes; it is set back to false
        /// on every return path, including each error branch.
        /// </summary>
        bool loading;

        public void OnClicked()
        {
            if (loading)
            {
                return;
            }
            loading = true;

            GameObject bindMailBlock = MainController.GetInstance().settingMenu.bindMailBlock;
            bool isValid = bindMailBlock.GetComponent<BindMailBlockController>().CheckInputAndShowAlert();
            if (isValid == true)
            {
                string mail = bindMailBlock.GetComponent<BindMailBlockController>().GetMail();
                string password = bindMailBlock.GetComponent<BindMailBlockController>().GetPassword();

                ServerLoadingMenu.GetInstance().Active();
                // The coroutine runs on ApiController, so its lifetime is tied to that object
                // rather than to this button's GameObject.
                ApiController.GetInstance().StartCoroutine(BindMail(mail, password));
            }
            else
            {
                loading = false;
            }
        }

        public IEnumerator BindMail(string mail, string password)
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            ResponseData<object> resp = new ResponseData<object>();
            yield return ApiRequst.GetInstance().PostAccountBindMail(userId, secret, certificate, mail, password, resp);
            // These three statuses leave ErrorMenu open with no callback. Any other failure closes
            // the error itself after 3.5 s of real time.
            if (resp.Status == (int)ApiStatus.Maintain || resp.Status == (int)ApiStatus.SignInOnOtherDevice || resp.Status == (int)ApiStatus.CertificateExpired)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                loading = false;
                yield break;
            }
            if (resp.Status != (int)ApiStatus.OK)
            {
                // 信箱不能有空白等等
                ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
            // The mail is stored before RefreshLoginBlock runs, so that block sees a non-empty
            // current mail and hides its guest alert.
            ApiController.GetInstance().SetCurrentLoginMail(mail);
            if (ErrorMenu.GetInstance().IsActive())
            {
                ErrorMenu.GetInstance().CloseError();
            }
            MainController.GetInstance().settingMenu.RefreshMainBlock();
            MainController.GetInstance().settingMenu.RefreshLoginBlock();
            MainController.GetInstance().settingMenu.ShowMainBlock();
            // The loading menu plays its finish animation for its full length, then is reset and
            // hidden before clicks are accepted again.
            ServerLoadingMenu.GetInstance().PlayFinishAnimation();
            float animTime = ServerLoadingMenu.GetInstance().GetFinishAnimationTime();
            yield return new WaitForSecondsRealtime(animTime);
            ServerLoadingMenu.GetInstance().ResetAnimation();
            ServerLoadingMenu.GetInstance().Deactive();
            loading = false;
        }
    }
}
