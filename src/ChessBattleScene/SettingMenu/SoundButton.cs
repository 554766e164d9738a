/*
 * Keeps a Toggle, its sprite and the sound-effect setting in the audio controller matched. Refresh
 * loads the saved setting and OnToggle reads the user's choice. Unlike the music button, no track
 * is started or paused.
 */
using UnityEngine;
using UnityEngine.UI;
using PrepareScene;

namespace ChessBattleScene.SettingMenu
{
    public class SoundButton : MonoBehaviour
    {

        public Sprite onSprite;
        public Sprite offSprite;
        bool isOn = true;


        public void Refresh()
        {
            isOn = DataController.GetInstance().IsSoundOn();

            GetComponent<Toggle>().isOn = isOn;
            ChangeStyle();
        }

        /// <summary>
        /// Only OnToggle swaps the sprite. Refresh sets the toggle and the audio state without
        /// changing it.
        /// </summary>
        public void OnToggle()
        {
            isOn = GetComponent<Toggle>().isOn;
            if (isOn)
            {
                GetComponent<Image>().sprite = onSprite;
            }
            else
            {
                GetComponent<Image>().sprite = offSprite;
            }

            ChangeStyle();
        }

        private void ChangeStyle()
        {
            if (isOn)
            {
                AudioController.GetInstance().TurnOnSound();
            }
            else
            {
                AudioController.GetInstance().TurnOffSound();
            }
        }

    }
}
