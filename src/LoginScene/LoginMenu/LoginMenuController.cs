using UnityEngine;
using UnityEngine.UI;
using Common.Tool;

namespace LoginScene.LoginMenu
{
    /// <summary>
    /// The title menu with the start and settings buttons. Its touch block is a full-screen mask
    /// that takes every tap while the menu slides in.
    /// </summary>
    [System.Serializable]
    public class LoginMenuController
    {
        public GameObject self;
        public GameObject touchBlock;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void MoveIn()
        {
            self.GetComponent<Animator>().Play("MoveIn");
        }

        public float GetMoveInTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveIn");
        }

        /// <summary>
        /// Stops taps from reaching the buttons.
        /// </summary>
        public void EnableTouchBlock()
        {
            touchBlock.GetComponent<Image>().raycastTarget = true;
        }

        /// <summary>
        /// Lets taps reach the buttons again.
        /// </summary>
        public void DisableTouchBlock()
        {
            touchBlock.GetComponent<Image>().raycastTarget = false;
        }
    }
}
