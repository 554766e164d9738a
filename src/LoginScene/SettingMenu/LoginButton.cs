using UnityEngine;

namespace LoginScene.SettingMenu
{
    public class LoginButton : MonoBehaviour
    {
        /// <summary>
        /// Opens the login block of the settings menu with an empty form.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.RefreshLoginBlock();
            MainController.GetInstance().settingMenu.ShowLoginBlock();
        }
    }
}
