/*
 * On click, plays the talk block click sound and opens the AI challenge confirm popup with its
 * ZoomIn animation. The popup's BattleButton and Mask handle what happens next.
 */
using UnityEngine;
using Common.Datacache;
using PrepareScene;
using StartScene.HomeMenu.PvACheckMenu;

namespace StartScene.HomeMenu.PlayMenu
{
    public class PvABattleButton : MonoBehaviour
    {
        public PvABattleButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            PvACheckMenuController controller = MainController.GetInstance().pvaCheckMenu;
            controller.Active();
            controller.ZoomIn();
        }
    }
}
