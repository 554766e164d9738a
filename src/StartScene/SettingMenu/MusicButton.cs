/*
 * Shows and applies the music on/off setting. Refresh loads the stored preference, OnClicked flips
 * the local flag, and both paths go through ChangeStyle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.SettingMenu
{
    public class MusicButton : MonoBehaviour
    {
        // View
        public GameObject block;
        public GameObject text;
        // Data
        private bool isOn = true;

        public void Refresh()
        {
            isOn = DataController.GetInstance().IsMusicOn();
            ChangeStyle();
        }

        public void OnClicked()
        {
            isOn = !isOn;
            ChangeStyle();
        }

        /// <summary>
        /// Changes more than the look: along with recoloring the block green or red and setting the
        /// label, it turns music on and plays it, or turns it off and pauses it, so calling Refresh
        /// also applies the stored preference to the audio.
        /// </summary>
        private void ChangeStyle()
        {
            if (isOn)
            {
                block.GetComponent<Image>().color = new Color32(85, 200, 85, 255);
                text.GetComponent<Text>().text = "ON";
                PrepareScene.AudioController.GetInstance().TurnOnMusic();
                PrepareScene.AudioController.GetInstance().PlayBackgroundMusic();
            }
            else
            {
                block.GetComponent<Image>().color = new Color32(200, 85, 85, 255);
                text.GetComponent<Text>().text = "OFF";
                PrepareScene.AudioController.GetInstance().TurnOffMusic();
                PrepareScene.AudioController.GetInstance().PauseBackgroundMusic();
            }
        }
    }
}
