/*
 * Closes the friend battle panel when its mask is tapped. It starts the zoom-out and then
 * deactivates the panel through Invoke once the zoom-out animation's length has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PrepareScene;

namespace StartScene.FriendMenu.BattleMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().battleMenu.ZoomOut();
            float time = MainController.GetInstance().battleMenu.GetZoomOutTime();
            Invoke("CloseBattleMenu", time);
        }

        private void CloseBattleMenu()
        {
            MainController.GetInstance().battleMenu.Deactive();
        }
    }
}
