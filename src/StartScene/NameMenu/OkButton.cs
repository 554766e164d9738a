/*
 * Submits the chosen nickname. OnClicked checks it locally and then starts SetUserNickName on
 * ApiController, which posts the name. On success the name is stored in the data cache and the
 * same InitAllMenu and BeginFromHomeMenu path is run that StartLoad uses for a user with a
 * nickname. The loading flag blocks repeated clicks until the request fails or the home menu has
 * been shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Common.Api;
using Common.Tool;
using Common.Network;
using Common.Datacache;
using Common.Loading;
using Common.Error;

namespace StartScene.NameMenu
{
    public class OkButton : MonoBehaviour
    {
        public GameObject nameInputField;
        public GameObject nameAlertText;
        public GameObject dirtyNameAlertText;

        /// <summary>
        /// Set on the first accepted click. Every early return and every end of SetUserNickName
        /// clears it again.
        /// </summary>
        bool loading = false;

        public void OnClicked()
        {
            if(loading == true) return;
            loading = true;

            string name = nameInputField.GetComponent<InputField>().text;

            // Checks run in this order: empty, nickname rule, dirty words. This puts the last two
            // in the reverse of NameBox's order, so a name failing both gets the general alert
            // here.
            if(name == string.Empty || name == " ")
            {
                nameAlertText.SetActive(true);
                dirtyNameAlertText.SetActive(false);
                loading = false;
                return;
            }
            if(!Common.Auth.AuthController.GetInstance().VerifyNickName(name))
            {
                nameAlertText.SetActive(true);
                dirtyNameAlertText.SetActive(false);
                loading = false;
                return;
            }
            else if(DirtyWordTool.GetInstance().IsContainDirtyWord(name))
            {
                nameAlertText.SetActive(false);
                dirtyNameAlertText.SetActive(true);
                loading = false;
                return;
            }
            else
            {
                nameAlertText.SetActive(false);
                dirtyNameAlertText.SetActive(false);
            }


            ServerLoadingMenu.GetInstance().Active();

            // Started on ApiController, so the coroutine is not tied to this button's GameObject.
            // InitAllMenu deactivates nameMenu partway through the success path.
            ApiController.GetInstance().StartCoroutine(SetUserNickName());
        }

        public IEnumerator SetUserNickName()
        {
            string name = nameInputField.GetComponent<InputField>().text;
            var accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            var userId = accountIdentifier.userID;
            var secret = accountIdentifier.secret;
            var certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            var resp = new ResponseData<PostSetUserNameData>();//For the server API
            yield return ApiRequst.GetInstance().PostSetUserName(userId, secret, certificate, name, resp);

            // 違反規定(含非法字)
            if(resp.Status == (int)ApiStatus.Maintain || resp.Status == (int)ApiStatus.SignInOnOtherDevice || resp.Status == (int)ApiStatus.CertificateExpired)
            {
                // For maintenance, sign-in on another device or an expired certificate, the error
                // stays on screen. Any other failure closes its error after 3.5 real seconds. Both
                // paths clear loading so the user can try again.
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status);
                ServerLoadingMenu.GetInstance().Deactive();
                loading = false;
                yield break;
            }
            else if(resp.Status != (int)ApiStatus.OK)
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status);
                ServerLoadingMenu.GetInstance().Deactive();
                // A realtime wait, so the error closes on schedule even when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(3.5f);
                Common.Error.ErrorMenu.GetInstance().CloseError();
                loading = false;
                yield break;
            }

            if(Common.Error.ErrorMenu.GetInstance().IsActive())
            {
                Common.Error.ErrorMenu.GetInstance().CloseError();
            }
            ServerLoadingMenu.GetInstance().Deactive();
            // The preload overlay covers the screen before the menus are built.
            MainController.GetInstance().preLoadMenu.SetActive(true);
            MainController.GetInstance().preLoadMenu.GetComponent<Animator>().Play("Load");
            yield return new WaitForSecondsRealtime(0.5f);
            // The name is stored only after the server has accepted it.
            DatacacheController.GetInstance().SetUserNickName(name);
            yield return MainController.GetInstance().InitAllMenu();
            // Always ends on the home menu, unlike StartLoad, which may pick the friend menu.
            yield return MainController.GetInstance().BeginFromHomeMenu();

            loading = false;

        }

    }
}
