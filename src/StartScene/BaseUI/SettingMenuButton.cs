using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Tab of the menu bar: lights itself and switches to the setting menu.
    /// </summary>
    public class SettingMenuButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetMenuButtonOn(MenuButtonType.Setting);
            MainController.GetInstance().menuButtonController.AllMoveOutAndDisplayTargetMenu(MenuButtonType.Setting);
        }
    }
}
