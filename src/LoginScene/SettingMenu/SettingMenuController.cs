/*
 * Switches the login scene's settings panel between its five blocks and fills the main block's
 * account line. Callers turn the panel on with Active, refresh the block they are about to open
 * and then show it; ShowBlock keeps just that one block active. The bind-mail form is the only one
 * that clears itself when shown; the login and application blocks need their Refresh called
 * separately.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Api;
using LoginScene.SettingMenu.BindMailBlock;
using LoginScene.SettingMenu.LoginBlock;
using LoginScene.SettingMenu.ApplicationBlock;

namespace LoginScene.SettingMenu
{
    /// <summary>
    /// The login scene's settings: a main block and the bind-mail, login, application and develop
    /// blocks, one shown at a time.
    /// </summary>
    [System.Serializable]
    public class SettingMenuController
    {
        /// <summary>
        /// Active and Deactive switch only this root, so the block that was showing stays selected
        /// for the next opening.
        /// </summary>
        public GameObject self;
        public GameObject mainBlock;
        public GameObject bindMailBlock;
        public GameObject loginBlock;
        public GameObject applicationBlock;
        public GameObject developBlock;
        public GameObject accountValue;
        public GameObject bindMailButton;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void ShowMainBlock()
        {
            ShowBlock(mainBlock);
        }

        /// <summary>
        /// The form is cleared each time it opens.
        /// </summary>
        public void ShowBindMailBlock()
        {
            bindMailBlock.GetComponent<BindMailBlockController>().Refresh();
            ShowBlock(bindMailBlock);
        }

        public void ShowLoginBlock()
        {
            ShowBlock(loginBlock);
        }

        public void ShowApplicationBlock()
        {
            ShowBlock(applicationBlock);
        }

        public void ShowDevelopBlock()
        {
            ShowBlock(developBlock);
        }

        /// <summary>
        /// Shows the bound mail, or "訪客" with the bind-mail button for a guest.
        /// </summary>
        public void RefreshMainBlock()
        {
            string mail = ApiController.GetInstance().GetCurrentLoginMail();
            // Only an empty string counts as a guest; any other value hides the bind-mail button
            // and is shown as is.
            bindMailButton.SetActive(mail == string.Empty);
            accountValue.GetComponent<Text>().text = mail == string.Empty ? "訪客" : mail;
        }

        public void RefreshLoginBlock()
        {
            loginBlock.GetComponent<LoginBlockController>().Refresh();
        }

        public void RefreshApplicationBlock()
        {
            applicationBlock.GetComponent<ApplicationBlockController>().Refresh();
        }

        private void ShowBlock(GameObject block)
        {
            // Each block is active exactly when it is the argument, so ShowBlock(loginBlock)
            // leaves only loginBlock on; a block outside these five would turn them all off.
            mainBlock.SetActive(block == mainBlock);
            bindMailBlock.SetActive(block == bindMailBlock);
            loginBlock.SetActive(block == loginBlock);
            applicationBlock.SetActive(block == applicationBlock);
            developBlock.SetActive(block == developBlock);
        }
    }
}
