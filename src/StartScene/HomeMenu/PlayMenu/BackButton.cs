/*
 * On click, plays the talk block click sound and returns the play menu's talk bubble to its first
 * content page.
 */
using UnityEngine;
using PrepareScene;

namespace StartScene.HomeMenu.PlayMenu
{
    public class BackButton : MonoBehaviour
    {
        public BackButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            MainController.GetInstance().playMenu.ShowStartContent();
        }
    }
}
