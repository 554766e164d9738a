/*
 * Switches the setting menu to the bind-mail block when clicked, through the scene's
 * MainController instance.
 */
using UnityEngine;
using Common.Network;
using Common.Loading;
using Common.Api;
using Common.Error;

namespace LoginScene.SettingMenu
{
    public class BindMailButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.ShowBindMailBlock();
        }
    }
}
