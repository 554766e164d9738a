/*
 * Plays the click sound, pauses the battle unless it is a PvP match on blue's turn, then opens the
 * settings menu.
 */
using Common.Datacache;
using Common.Network;
using PrepareScene;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class SettingButton : MonoBehaviour
    {
        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            // PvP 模式中只有紅色回合時才會暫停
            if(!DataController.GetInstance().IsAnyPvPMode() || MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red)
            {
                MainController.GetInstance().battleMenu.Pause();
            }        
            // The menu opens in every case, including on blue's PvP turn when Pause is not called.
            MainController.GetInstance().settingMenu.Active();
            MainController.GetInstance().settingMenu.ZoomIn();
        }
    }
}
