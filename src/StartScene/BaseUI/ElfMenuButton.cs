using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Tab of the menu bar: lights itself and switches to the elf menu.
    /// </summary>
    public class ElfMenuButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetMenuButtonOn(MenuButtonType.Elf);
            MainController.GetInstance().menuButtonController.AllMoveOutAndDisplayTargetMenu(MenuButtonType.Elf);
        }
    }
}
