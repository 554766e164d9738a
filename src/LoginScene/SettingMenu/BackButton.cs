using UnityEngine;

namespace LoginScene.SettingMenu
{
    public class BackButton : MonoBehaviour
    {
        /// <summary>
        /// Closes the settings menu from its main block, back to the login menu.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().settingMenu.Deactive();
        }
    }
}
