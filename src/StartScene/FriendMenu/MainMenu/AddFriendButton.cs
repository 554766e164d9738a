/*
 * Opens the add-friend panel: plays the click sound, activates the panel, calls its Refresh and
 * then starts its zoom-in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PrepareScene;

namespace StartScene.FriendMenu.MainMenu
{
    public class AddFriendButton : MonoBehaviour
    {
        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().addMenu.Active();
            MainController.GetInstance().addMenu.Refresh();
            MainController.GetInstance().addMenu.ZoomIn();
        }
    }
}
