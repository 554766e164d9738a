/*
 * Handles acceptance of the terms: a click shows the server loading overlay and posts the
 * acceptance, with the loading flag guarding against repeat clicks. On an OK status the user is
 * marked as having checked the terms, and AfterCheckTerms picks the next screen. That is the name
 * menu when no nickname is cached; otherwise every menu is initialised and the scene begins from
 * the home menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.CheckTermsMenu{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// True from a click until AcceptTerms finishes or fails; reset on every exit path.
        /// </summary>
        private bool loading = false;
        public void OnClicked()
        {
            if(loading)
            {
                return;
            }
            
            loading = true;
            Common.Loading.ServerLoadingMenu.GetInstance().Active();
            // The coroutine runs on the ApiController component, so it is not stopped if this
            // button's GameObject is deactivated mid-request.
            Common.Api.ApiController.GetInstance().StartCoroutine(AcceptTerms());
        }

        public IEnumerator AcceptTerms()
        {
            Common.Api.AccountIdentifier accountIdentifier = Common.Api.ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = Common.Api.ApiController.GetInstance().GetCurrentLoginCertificate();

            Common.Network.ResponseData<object> resp = new Common.Network.ResponseData<object>();
            yield return Common.Api.ApiRequst.GetInstance().PostTermsAccept(userId, secret, certificate, resp);
            // These three statuses leave the error shown; other failures below close it after 3.5
            // seconds of real time.
            if (resp.Status == (int)Common.Api.ApiStatus.Maintain ||
                resp.Status == (int)Common.Api.ApiStatus.SignInOnOtherDevice ||
                resp.Status == (int)Common.Api.ApiStatus.CertificateExpired
            ) 
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                Common.Loading.ServerLoadingMenu.GetInstance().Deactive();
                loading = false;
                yield break;
            }
            if (resp.Status != (int)Common.Api.ApiStatus.OK) 
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                Common.Loading.ServerLoadingMenu.GetInstance().Deactive();
                yield return new WaitForSecondsRealtime(3.5f);
                Common.Error.ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }
            Common.Datacache.DatacacheController.GetInstance().SetUserCheckTerms();
            Common.Loading.ServerLoadingMenu.GetInstance().Deactive();

            // loading is cleared only after the next screen has been set up.
            yield return AfterCheckTerms();
            loading = false;
        }

        public IEnumerator AfterCheckTerms()
        {
            string nickName = Common.Datacache.DatacacheController.GetInstance().GetUserNickName();
            // A null or empty nickname sends the user to naming first.
            if(nickName == null || nickName == string.Empty)
            {
                MainController.GetInstance().nameMenu.SetActive(true);
                MainController.GetInstance().checkTermsMenu.SetActive(false);
                MainController.GetInstance().preLoadMenu.SetActive(false);
                yield break;
            }else{
                yield return MainController.GetInstance().InitAllMenu();
                yield return MainController.GetInstance().BeginFromHomeMenu();
                yield break;
            }
        }
        
    }
}
