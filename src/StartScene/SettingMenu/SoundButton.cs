/*
 * Shows and applies the sound-effect on/off setting. Refresh loads the stored preference,
 * OnClicked flips the local flag, and ChangeStyle updates the view and the AudioController
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.SettingMenu
{
    public class SoundButton : MonoBehaviour
    {
        // View
        public GameObject block;
        public GameObject text;
        // Data
        private bool isOn = true;

        public void Refresh()
        {
            isOn = DataController.GetInstance().IsSoundOn();
            ChangeStyle();
        }

        public void OnClicked()
        {
            isOn = !isOn;
            ChangeStyle();
        }

        /// <summary>
        /// Sets the green or red style and the label, and turns sound on or off in the
        /// AudioController; unlike the music button it plays or pauses nothing.
        /// </summary>
        private void ChangeStyle()
        {
            if (isOn)
            {
                block.GetComponent<Image>().color = new Color32(85, 200, 85, 255);
                text.GetComponent<Text>().text = "ON";
                PrepareScene.AudioController.GetInstance().TurnOnSound();
            }
            else
            {
                block.GetComponent<Image>().color = new Color32(200, 85, 85, 255);
                text.GetComponent<Text>().text = "OFF";
                PrepareScene.AudioController.GetInstance().TurnOffSound();
            }
        }
    }
}
