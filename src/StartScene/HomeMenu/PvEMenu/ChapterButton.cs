using UnityEngine;
using UnityEngine.UI;
using Common.Story;
using PrepareScene;

namespace StartScene.HomeMenu.PvEMenu
{
    /// <summary>
    /// A chapter row: shows the chapter title and opens its stage list once the player has reached
    /// it.
    /// </summary>
    public class ChapterButton : MonoBehaviour
    {
        public GameObject titleText;
        public GameObject lockMark;
        private int chapter;
        private bool isOpen;

        public void Refresh(int chapterIndex, bool open)
        {
            chapter = chapterIndex;
            isOpen = open;
            titleText.GetComponent<Text>().text = StoryDataController.GetInstance().GetChapterTitle(chapter);
            lockMark.SetActive(!isOpen);
        }

        public void OnClicked()
        {
            if(!isOpen)
            {
                return;
            }
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().pveMenu.RefreshStageMenu(chapter);
        }
    }
}
