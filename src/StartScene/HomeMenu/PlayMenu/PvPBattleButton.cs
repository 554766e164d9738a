/*
 * On click, plays the click sound and opens the PvP confirm popup, refreshing its contents before
 * the ZoomIn animation starts.
 */
using UnityEngine;
using Common.Datacache;
using Common.Level;
using StartScene.HomeMenu.PvPCheckMenu;
using PrepareScene;

namespace StartScene.HomeMenu.PlayMenu
{
    public class PvPBattleButton : MonoBehaviour
    {
        public PvPBattleButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            MainController.GetInstance().pvpCheckMenu.Active();
            MainController.GetInstance().pvpCheckMenu.Refresh();
            MainController.GetInstance().pvpCheckMenu.ZoomIn();
        }

        
    }

}
