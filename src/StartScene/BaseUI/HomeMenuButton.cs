using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Tab of the menu bar: lights itself and switches to the home menu.
    /// </summary>
    public class HomeMenuButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetMenuButtonOn(MenuButtonType.Home);
            MainController.GetInstance().menuButtonController.AllMoveOutAndDisplayTargetMenu(MenuButtonType.Home);
        }
    }
}
