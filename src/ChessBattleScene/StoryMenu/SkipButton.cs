/*
 * Closes the opening story once. The flag is set before CloseStartStory starts on MainController,
 * so repeated clicks cannot start it twice.
 */
using Common.Api;
using UnityEngine;

namespace ChessBattleScene.StoryMenu
{
    public class SkipButton : MonoBehaviour
    {
        public void OnClicked()
        {
            StoryMenuController storyMenu = MainController.GetInstance().storyMenu;
            if (!storyMenu.isStartStoryClosed)
            {
                storyMenu.isStartStoryClosed = true;
                MainController.GetInstance().StartCoroutine(storyMenu.CloseStartStory());
            }
        }
    }
}
