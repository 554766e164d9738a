/*
 * Drives the add-friend popup: it shows and hides the popup, plays its zoom clips, and reads and
 * checks the mail typed into its MailBox. A caller reads GetZoomOutTime to hide the popup once the
 * zoom-out clip ends. It also runs CheckInputAndShowAlert before it uses GetMail.
 */
using UnityEngine;
using Common.Tool;

namespace StartScene.FriendMenu.AddMenu
{
    /// <summary>
    /// The add-friend popup: one mail field.
    /// </summary>
    [System.Serializable]
    public class AddMenuController
    {
        public GameObject self;
        public GameObject mailBlock;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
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
        }

        public string GetMail()
        {
            return mailBlock.GetComponent<MailBox>().GetInput();
        }

        /// <summary>
        /// A malformed mail and the player's own mail are refused with their alerts.
        /// </summary>
        public bool CheckInputAndShowAlert()
        {
            MailBox mailBox = mailBlock.GetComponent<MailBox>();
            // The format is checked first, so a malformed mail gets only the format alert, even if
            // it matches the player's own mail.
            if (!mailBox.InputIsValid())
            {
                mailBox.ShowAlert();
                return false;
            }
            // This is plain string equality, so a mail that differs only in letter case is not
            // caught here.
            if (mailBox.GetInput() == Common.Api.ApiController.GetInstance().GetCurrentLoginMail())
            {
                mailBox.ShowSelfMailAlert();
                return false;
            }
            // Clears any alert left over from an earlier failed check.
            mailBox.CloseAlert();
            return true;
        }
    }
}
