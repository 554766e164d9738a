/*
 * When clicked, resets the bind menu's three input boxes, shows the menu and plays its zoom-in
 * animation.
 */
using UnityEngine;

namespace StartScene.SettingMenu
{
    public class BindMailButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().bindMenu.Refresh();
            MainController.GetInstance().bindMenu.Active();
            MainController.GetInstance().bindMenu.ZoomIn();
        }
    }
}
