/*
 * Plain serializable holder for the bind-mail panel, kept as a field of another object rather than
 * attached as a component. It toggles and animates the panel root. It passes calls on to the mail,
 * password and confirm-password boxes, whose components are looked up on every call. OkButton
 * calls CheckInputAndShowAlert before sending. Mask uses GetZoomOutTime to delay Deactive until
 * the zoom-out has played.
 */
using UnityEngine;
using Common.Tool;

namespace StartScene.SettingMenu.BindMenu
{
    [System.Serializable]
    public class BindMenuController
    {
        /// <summary>
        /// Root of the panel. It needs an Animator with ZoomIn and ZoomOut states.
        /// </summary>
        public GameObject self;
        public GameObject mailBlock;
        public GameObject passwordBlock;
        public GameObject checkPasswordBlock;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// activeSelf reports only this object's own flag, so it can be true while a parent is
        /// inactive.
        /// </summary>
        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        public float GetZoomOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }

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
        /// Every box is checked even after one fails, so all three alerts update in one pass. The
        /// result is true only when all three pass.
        /// </summary>
        public bool CheckInputAndShowAlert()
        {
            bool isValid = true;

            // mail check
            if(!mailBlock.GetComponent<MailBox>().InputIsValid())
            {
                mailBlock.GetComponent<MailBox>().ShowAlert();
                isValid = false;
            }
            else
            {
                mailBlock.GetComponent<MailBox>().CloseAlert();
            }

            // password check
            if(!passwordBlock.GetComponent<PasswordBox>().InputIsValid())
            {
                passwordBlock.GetComponent<PasswordBox>().ShowAlert();
                isValid = false;
            }
            else
            {
                passwordBlock.GetComponent<PasswordBox>().CloseAlert();
            }

            // checkPassword check
            if(!checkPasswordBlock.GetComponent<FollowCheckBox>().InputIsValid())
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
