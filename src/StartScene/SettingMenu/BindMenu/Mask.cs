/*
 * Closes the bind menu when its backdrop is clicked, deactivating it only after the zoom-out
 * animation's length.
 */
using UnityEngine;

namespace StartScene.SettingMenu.BindMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().bindMenu.ZoomOut();
			float waitTime = MainController.GetInstance().bindMenu.GetZoomOutTime();
            Invoke("CloseBindMenu", waitTime);
        }

		private void CloseBindMenu()
		{
			MainController.GetInstance().bindMenu.Deactive();
		}

    }
}
