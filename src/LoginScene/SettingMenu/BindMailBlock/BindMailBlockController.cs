/*
 * Holds the bind-mail form's three inputs: mail, password, and a confirmation box whose text must
 * equal another field. Refresh resets all three boxes. GetMail and GetPassword return the raw
 * input. The bind-mail OkButton calls CheckInputAndShowAlert before it submits anything.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LoginScene.SettingMenu.BindMailBlock
{
    public class BindMailBlockController : MonoBehaviour
    {
        public GameObject mailBlock;
        public GameObject passwordBlock;
        public GameObject checkPasswordBlock;

        public void Refresh()
        {
            mailBlock.GetComponent<MailBox>().Refresh();
            passwordBlock.GetComponent<PasswordBox>().Refresh();
            checkPasswordBlock.GetComponent<FollowCheckBox>().Refresh();
        }

        public string GetMail()
        {
            return mailBlock.GetComponent<MailBox>().GetInput();
        }

        public string GetPassword()
        {
            return passwordBlock.GetComponent<PasswordBox>().GetInput();
        }

        /// <summary>
        /// Every box is checked without stopping at the first failure, so all alerts update in one
        /// pass. For example, a bad mail and a mismatched confirmation show two alerts, clear the
        /// password alert, and return false.
        /// </summary>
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

            if (!checkPasswordBlock.GetComponent<FollowCheckBox>().InputIsValid())
            {
                checkPasswordBlock.GetComponent<FollowCheckBox>().ShowAlert();
                isValid = false;
            }
            else
            {
                checkPasswordBlock.GetComponent<FollowCheckBox>().CloseAlert();
            }

            return isValid;
        }
    }
}
