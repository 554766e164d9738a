/*
 * Refreshes the application block before showing it, so the version and user id are current each
 * time the block opens.
 */
using UnityEngine;
using Common.Network;
using Common.Loading;
using Common.Api;
using Common.Error;

namespace LoginScene.SettingMenu
{
    public class ApplicationButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.RefreshApplicationBlock();
            MainController.GetInstance().settingMenu.ShowApplicationBlock();
        }
    }
}
