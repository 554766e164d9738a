using System.Collections;
using UnityEngine;
using Common.Api;
using Common.Error;
using Common.Loading;
using Common.Network;

namespace LoginScene.SettingMenu.LoginBlock
{
    /// <summary>
    /// Logs in with the block's mail and password; the loading flag blocks double taps.
    /// </summary>
    public class OkButton : MonoBehaviour
    {
        bool loading;

        public void OnClicked()
        {
            if (loading)
            {
                return;
            }
            loading = true;

            LoginBlockController loginBlock = MainController.GetInstance().settingMenu.loginBlock.GetComponent<LoginBlockController>();
            if (loginBlock.CheckInputAndShowAlert())
            {
                ServerLoadingMenu.GetInstance().Active();
                ApiController.GetInstance().StartCoroutine(LoginMail(loginBlock.GetMail(), loginBlock.GetPassword()));
            }
            else
            {
                loading = false;
            }
        }

        /// <summary>
        /// On success the returned account is the one in use and is saved to the account file,
        /// then the login scene logs in again with it.
        /// </summary>
        public IEnumerator LoginMail(string mail, string password)
        {
            ResponseData<PostAccountLoginMailData> resp = new ResponseData<PostAccountLoginMailData>();
            yield return ApiRequst.GetInstance().PostAccountLoginMail(mail, password, resp);
            if (resp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status);
                ServerLoadingMenu.GetInstance().Deactive();
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }
            ApiController.GetInstance().SetCurrentLoginMail(resp.Data.Mail);
            ApiController.GetInstance().SetCurrentLoginCertificate(resp.Data.Certificate);
            ApiController.GetInstance().SetCurrentAccountIdentifier(resp.Data.UserID, resp.Data.Secret);
            ApiController.GetInstance().SaveAccountIdentifierToFile();
            ServerLoadingMenu.GetInstance().Deactive();
            loading = false;
            MainController.GetInstance().Reload();
        }
    }
}
