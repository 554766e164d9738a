/*
 * Returns the setting menu to its main block when clicked, using the MainController found in the
 * scene.
 */
using UnityEngine;
using Common.Network;
using Common.Loading;
using Common.Api;
using Common.Error;

namespace LoginScene.SettingMenu.DevelopBlock
{
    public class BackButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.ShowMainBlock();
        }
    }
}
