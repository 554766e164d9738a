/*
 * On click, plays the click sound, opens the PvE menu with ZoomIn and refreshes its chapter list,
 * so the menu shows current chapters as it appears.
 */
using UnityEngine;
using PrepareScene;
using StartScene.HomeMenu.PvEMenu;

namespace StartScene.HomeMenu.PlayMenu
{
    public class PvEBattleButton : MonoBehaviour
    {
        public PvEBattleButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            PvEMenuController controller = MainController.GetInstance().pveMenu;
            controller.Active();
            controller.ZoomIn();
            controller.RefreshChapterMenu();
        }
    }
}
