/*
 * Clicking plays the click sound, then activates and zooms in the Q&A menu.
 */
using PrepareScene;
using UnityEngine;

namespace ChessBattleScene.SettingMenu
{
    public class QAButton : MonoBehaviour {

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().qAMenu.Active();
            MainController.GetInstance().qAMenu.ZoomIn();
        }
    }
}
