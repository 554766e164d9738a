/*
 * Runs the settings panel: it shows or hides the panel object, plays its slide animations and
 * reports their lengths so callers can wait for them. Refresh reloads each child control from
 * stored data, closes the bind menu, and fills the account area from the ApiController's login
 * state. Without a bound mail the panel shows a guest label, the bind button and a guest alert;
 * with one it shows the mail and hides both.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Tool;
using StartScene.SettingMenu.BindMenu;
using Common.Api;

namespace StartScene.SettingMenu
{
    public class MainController : MonoBehaviour
    {
        // View 
        public GameObject self;
        public GameObject musicButton;
        public GameObject soundButton;
        public GameObject nameBox;
        public BindMenuController bindMenu;
        public GameObject bindMailButton;
        public GameObject accountValue;
        public GameObject guestAlertText;

        // Instance
        public static MainController GetInstance() { return FindObjectOfType<MainController>(); }

        // Setting Menu Switch
        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public bool IsActive()
        {
            return self.activeSelf;
        }

        /// <summary>
        /// The Animator on the panel must have states named exactly "MoveIn" and "MoveOut", because
        /// these methods and the timing lookups go by those names.
        /// </summary>
        public void MoveIn()
        {
            // Play animation
            Animator animator = self.GetComponent<Animator>();
            animator.Play("MoveIn");
        }

        public void MoveOut()
        {
            Animator animator = self.GetComponent<Animator>();
            animator.Play("MoveOut");
        }

        /// <summary>
        /// Gives the clip length through AnimationTool so a caller can wait for the slide to finish
        /// before doing more work.
        /// </summary>
        public float GetMoveInTime()
        {
            Animator animator = self.GetComponent<Animator>();
            return AnimationTool.GetInstance().GetAnimationTime(animator, "MoveIn");
        }

        public float GetMoveOutTime()
        {
            Animator animator = self.GetComponent<Animator>();
            return AnimationTool.GetInstance().GetAnimationTime(animator, "MoveOut");
        }

        // Init
        public void Init()
        {
            Refresh();
        }

        /// <summary>
        /// Refreshes the music, sound and name controls first, then closes the bind menu, and
        /// finally rebuilds the account area from the current login.
        /// </summary>
        public void Refresh()
        {
            // Refresh MusicButton
            MusicButton musicButtonController = musicButton.GetComponent<MusicButton>();
            musicButtonController.Refresh();
            // Refresh SoundButton
            SoundButton soundButtonController = soundButton.GetComponent<SoundButton>();
            soundButtonController.Refresh();
            // Refresh NameBox
            NameBox nameBoxController = nameBox.GetComponent<NameBox>();
            nameBoxController.Refresh();
            // Refresh Bind Menu
            bindMenu.Deactive();
            // Refresh Account Area
            string mail = ApiController.GetInstance().GetCurrentLoginMail();
            // Abbreviate UUID
            string userId = ApiController.GetInstance().GetCurrentUserId();
            string shortUserId = "Guest";
            // Only ids longer than 8 characters are shortened to their first 8; an empty id or one
            // of 8 or fewer keeps "Guest". For example, "1234567890ab" becomes "12345678".
            if (userId != string.Empty && userId.Length > 8)
            {
                shortUserId = userId.Substring(0, 8);
            }

            // An empty login mail marks a guest account, whose label shows the short id in
            // parentheses.
            if (mail == string.Empty)
            {
                // Show Bind Button
                bindMailButton.SetActive(true);
                // Show Alert Text
                guestAlertText.SetActive(true); 
                accountValue.GetComponent<Text>().text = "訪客(" + shortUserId + ")";
            }
            else
            {
                bindMailButton.SetActive(false);
                // Hide Alert Text
                guestAlertText.SetActive(false);
                accountValue.GetComponent<Text>().text = mail;
            }
        }
    }
}
