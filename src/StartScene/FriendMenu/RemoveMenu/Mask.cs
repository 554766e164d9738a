/*
 * Closes the remove-friend confirmation when its mask is tapped. It starts the zoom-out and
 * deactivates the panel through Invoke after the zoom-out length; the battle panel stays open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;

namespace StartScene.FriendMenu.RemoveMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().removeMenu.ZoomOut();
            float time = MainController.GetInstance().removeMenu.GetZoomOutTime();
            Invoke("CloseRemoveMenu", time);
        }

        private void CloseRemoveMenu()
        {
            MainController.GetInstance().removeMenu.Deactive();
        }
    }
}
