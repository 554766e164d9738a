/*
 * On click, plays the click sound and runs the PvE menu's ShowChapterMenuAnimation as a coroutine.
 * The coroutine is started on the home MainController, which owns it for its whole run.
 */
using UnityEngine;
using PrepareScene;

namespace StartScene.HomeMenu.PvEMenu
{
    public class BackButton : MonoBehaviour
    {
        public BackButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            PvEMenuController controller = MainController.GetInstance().pveMenu;
            MainController.GetInstance().StartCoroutine(controller.ShowChapterMenuAnimation());
        }
    }
}
