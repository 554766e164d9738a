/*
 * Keeps a Toggle, its sprite and the music state in the audio controller matched. Refresh loads
 * the saved music setting into the toggle. OnToggle reads the toggle and swaps the sprite. Both
 * then turn music and the battle track on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using PrepareScene;

namespace ChessBattleScene.SettingMenu
{
    public class MusicButton : MonoBehaviour
    {
        public Sprite onSprite;
        public Sprite offSprite;
        bool isOn = true;


        /// <summary>
        /// Refresh sets the toggle's value but does not change the sprite. Only OnToggle swaps
        /// sprites.
        /// </summary>
        public void Refresh()
        {
            isOn = DataController.GetInstance().IsMusicOn();

            GetComponent<Toggle>().isOn = isOn;
            ChangeStyle();
        }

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

        /// <summary>
        /// Turning music on also restarts the battle track, and turning it off pauses that track.
        /// </summary>
        private void ChangeStyle()
        {
            if (isOn)
            {
                AudioController.GetInstance().TurnOnMusic();
                AudioController.GetInstance().PlayBattle01Music();
            }
            else
            {
                AudioController.GetInstance().TurnOffMusic();
                AudioController.GetInstance().PauseBattle01Music();
            }
        }

    }
}
