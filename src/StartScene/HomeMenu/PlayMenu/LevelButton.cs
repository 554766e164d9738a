/*
 * On click, plays the talk block click sound and switches the play menu's talk bubble to the level
 * page, which refreshes the level and score text first.
 */
using UnityEngine;
using PrepareScene;

namespace StartScene.HomeMenu.PlayMenu
{
    public class LevelButton : MonoBehaviour
    {
        public LevelButton()
        {

        }

        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);

            MainController.GetInstance().playMenu.ShowLevelContent();
        }
    }
}
