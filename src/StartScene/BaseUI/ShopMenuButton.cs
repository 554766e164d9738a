using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Tab of the menu bar: lights itself and switches to the shop menu.
    /// </summary>
    public class ShopMenuButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetMenuButtonOn(MenuButtonType.Shop);
            MainController.GetInstance().menuButtonController.AllMoveOutAndDisplayTargetMenu(MenuButtonType.Shop);
        }
    }
}
