/*
 * Backs the setting menu's login block. Refresh clears the mail and password boxes and shows the
 * guest alert only while ApiController's current login mail is empty. CheckInputAndShowAlert
 * checks both boxes and updates each alert before it returns the combined result.
 */
using UnityEngine;
using Common.Api;

namespace LoginScene.SettingMenu.LoginBlock
{
    public class LoginBlockController : MonoBehaviour
    {
        public GameObject mailBlock;
        public GameObject passwordBlock;
        public GameObject guestAlertText;

        public void Refresh()
        {
            mailBlock.GetComponent<MailBox>().Refresh();
            passwordBlock.GetComponent<PasswordBox>().Refresh();
            string currentLoginMail = ApiController.GetInstance().GetCurrentLoginMail();
            // An empty current mail counts as a guest session. Once BindMail's success path sets a
            // mail, the next refresh hides this alert.
            if (currentLoginMail == string.Empty)
            {
                guestAlertText.SetActive(true);
            }
            else
            {
                guestAlertText.SetActive(false);
            }
        }

        public string GetMail()
        {
            return mailBlock.GetComponent<MailBox>().GetInput();
        }

        public string GetPassword()
        {
            return passwordBlock.GetComponent<PasswordBox>().GetInput();
        }

        public bool CheckInputAndShowAlert()
        {
            bool isValid = true;

            if (!mailBlock.GetComponent<MailBox>().InputIsValid())
            {
                mailBlock.GetComponent<MailBox>().ShowAlert();
                isValid = false;
            }
            else
            {
                mailBlock.GetComponent<MailBox>().CloseAlert();
            }

            if (!passwordBlock.GetComponent<PasswordBox>().InputIsValid())
            {
                passwordBlock.GetComponent<PasswordBox>().ShowAlert();
                isValid = false;
            }
            else
            {
                passwordBlock.GetComponent<PasswordBox>().CloseAlert();
            }

            return isValid;
        }
    }
}
