/*
 * Closes the add-friend panel when its mask is tapped. It starts the zoom-out and then deactivates
 * the panel through Invoke once the zoom-out animation's length has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;

namespace StartScene.FriendMenu.AddMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().addMenu.ZoomOut();
            float time = MainController.GetInstance().addMenu.GetZoomOutTime();
            Invoke("CloseAddMenu", time);
        }

        private void CloseAddMenu()
        {
            MainController.GetInstance().addMenu.Deactive();
        }
    }
}
