/*
 * Switches the setting menu to the develop block when clicked, through the scene's MainController
 * instance.
 */
using UnityEngine;
using Common.Tool;
using Common.Network;
using Common.Error;
using Common.Loading;

namespace LoginScene.SettingMenu
{
    public class DevelopButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.ShowDevelopBlock();
        }
    }
}
