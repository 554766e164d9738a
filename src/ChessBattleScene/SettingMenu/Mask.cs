/*
 * Clicking the mask behind the settings menu starts the menu's zoom-out, waits for that
 * animation's length, then resumes the battle and hides the menu.
 */
using UnityEngine;
using System.Collections;

namespace ChessBattleScene.SettingMenu
{
    public class Mask : MonoBehaviour {

        public void OnClicked()
        {
            ChessBattleScene.SettingMenu.SettingMenuController settingMenu = MainController.GetInstance().settingMenu;
            settingMenu.ZoomOut();
            float animationTime = settingMenu.GetZoomOutTime();
            StartCoroutine(CloseSettingMenu(animationTime));
        }

        private IEnumerator CloseSettingMenu(float delay)
        {
            // A realtime wait counts down even when Time.timeScale is changed, so the close still
            // finishes while the battle is paused.
            yield return new WaitForSecondsRealtime(delay);
            MainController.GetInstance().battleMenu.Resume();
            MainController.GetInstance().settingMenu.Deactive();
        }
    }
}
