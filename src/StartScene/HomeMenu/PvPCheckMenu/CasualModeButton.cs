/*
 * Switches the match dialog to casual mode with a click sound; PvPCheckMenuController stores the
 * mode and redraws.
 */
using UnityEngine;
using PrepareScene;

namespace StartScene.HomeMenu.PvPCheckMenu
{
    public class CasualModeButton : MonoBehaviour
    {
        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().pvpCheckMenu.SetMode(PvPMode.Casual);
        }
    }
}
