/*
 * Edits the player's nickname in the settings panel and saves it to the server. OnFinished rejects
 * input containing a dirty word, blank input, or a name AuthController does not accept, each time
 * restoring the last saved name and showing the matching alert. A valid name that differs from the
 * saved one shows the loading overlay and starts SetUserNickName. That coroutine posts the change
 * with the current account's id, secret and login certificate, handles error statuses, and on
 * success records the new name locally and in the data cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Api;
using Common.Auth;
using Common.Datacache;
using Common.Error;
using Common.Loading;
using Common.Network;
using Common.Tool;

namespace StartScene.SettingMenu
{
    public class NameBox : MonoBehaviour
    {
        // View
        public GameObject text;
        /// <summary>
        /// The last confirmed name; Refresh loads it, a successful request updates it, and every
        /// rejection or failed request restores it to the field.
        /// </summary>
        private string originName;
        public GameObject alertText;
        public GameObject dirtyAlertText;

        public void Refresh()
        {
            // Get Name
            originName = DataController.GetInstance().GetName();
            // Show Name
            ResetToOriginName();
            // Close Alert
            alertText.SetActive(false);
            dirtyAlertText.SetActive(false);
        }

        public void OnFinished()
        {
            // Check is Dirty Word
            if (DirtyWordTool.GetInstance().IsContainDirtyWord(text.GetComponent<Text>().text))
            {
                alertText.SetActive(false);
                dirtyAlertText.SetActive(true);
                ResetToOriginName();
                return;
            }

            if (text.GetComponent<Text>().text == string.Empty || text.GetComponent<Text>().text == " ")
            {
                alertText.SetActive(true);
                dirtyAlertText.SetActive(false);
                ResetToOriginName();
                return;
            }

            bool isValid = AuthController.GetInstance().VerifyNickName(gameObject.GetComponent<InputField>().text);
            // Username is not accepted
            if (!isValid)
            {
                alertText.SetActive(true);
                dirtyAlertText.SetActive(false);
                ResetToOriginName();
                return;
            }
            // Update
            else if(gameObject.GetComponent<InputField>().text != originName)
            {
                ServerLoadingMenu.GetInstance().Active();
                // The coroutine runs on the ApiController rather than this object, so it keeps
                // going even if this box is deactivated while the request is pending.
                ApiController.GetInstance().StartCoroutine(SetUserNickName());
            }
            // Alerts are cleared right away, before the request has answered; failures are shown
            // later through the ErrorMenu instead.
            alertText.SetActive(false);
            dirtyAlertText.SetActive(false);
        }

        public void ResetToOriginName()
        {
            // Both the InputField value and its displayed Text are set, because the checks above
            // read from each of them.
            gameObject.GetComponent<InputField>().text = originName;
            text.GetComponent<Text>().text = originName;
        }

        public IEnumerator SetUserNickName()
        {
            // Set Parameter
            string name = gameObject.GetComponent<InputField>().text;
            // Get Account Data
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();

            // Set UserNickName
            ResponseData<PostSetUserNameData> resp = new ResponseData<PostSetUserNameData>();
            yield return ApiRequst.GetInstance().PostSetUserName(userId, secret, certificate, name, resp);
            // Error
            if (resp.Status == (int)ApiStatus.Maintain
             || resp.Status == (int)ApiStatus.SignInOnOtherDevice
             || resp.Status == (int)ApiStatus.CertificateExpired)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                ResetToOriginName();
                yield break;
            }
            else if (resp.Status != (int)ApiStatus.OK)
            {
                ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                ResetToOriginName();
                // Any other failure shows its error for 3.5 seconds of real time, so pausing via
                // timeScale does not stretch the wait, and then closes it.
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                yield break;
            }

            if (ErrorMenu.GetInstance().IsActive())
            {
                ErrorMenu.GetInstance().CloseError();
            }

            // The loading overlay stays up for another half second after success before it is
            // hidden and the new name is stored.
            yield return new WaitForSecondsRealtime(0.5f);
            ServerLoadingMenu.GetInstance().Deactive();
            // Set Datacache
            originName = name;
            DatacacheController.GetInstance().SetUserNickName(name);
        }
    }
}
