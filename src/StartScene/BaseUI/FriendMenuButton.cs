using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Tab of the menu bar: lights itself and switches to the friend menu.
    /// </summary>
    public class FriendMenuButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetMenuButtonOn(MenuButtonType.Friend);
            MainController.GetInstance().menuButtonController.AllMoveOutAndDisplayTargetMenu(MenuButtonType.Friend);
        }
    }
}
