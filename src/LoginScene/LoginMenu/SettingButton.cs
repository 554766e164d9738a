using UnityEngine;

namespace LoginScene.LoginMenu
{
    public class SettingButton : MonoBehaviour
    {
        /// <summary>
        /// Opens the settings menu on its main block.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.Active();
            MainController.GetInstance().settingMenu.RefreshMainBlock();
            MainController.GetInstance().settingMenu.ShowMainBlock();
        }
    }
}
