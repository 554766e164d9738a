/*
 * Fills the story dialog's two lists from the stage data, the story data and the player's progress
 * in DataController. RefreshChapterMenu and RefreshStageMenu each show one list, hide the other
 * and reuse the group's child rows. Row i gets index i, and rows past the data's count are hidden.
 * ChapterButton calls back into RefreshStageMenu, and ShowChapterMenuAnimation leads back the
 * other way. Because this class is no MonoBehaviour, that method has to be started as a coroutine
 * by a component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Common.Stage;
using Common.Story;
using Common.Tool;

namespace StartScene.HomeMenu.PvEMenu
{
    /// <summary>
    /// Story dialog: a chapter list, then the chosen chapter's stages. Each row is a child of its
    /// group; only the chapters and stages the player has reached can be played.
    /// </summary>
    [System.Serializable]
    public class PvEMenuController
    {
        public GameObject self;
        public GameObject chapterMenu;
        public GameObject chapterButtonGroup;
        public GameObject stageMenu;
        public GameObject stageMenuTitle;
        public GameObject stageButtonGroup;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        public float GetZoomOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }

        public void RefreshChapterMenu()
        {
            chapterMenu.SetActive(true);
            stageMenu.SetActive(false);
            int count = StageDataController.GetInstance().GetChapterLength();
            // Loops to the larger of the data count and the row count, so surplus rows left from a
            // longer list are switched off.
            for(int i = 0; i < System.Math.Max(count, chapterButtonGroup.transform.childCount); i++)
            {
                GameObject row = chapterButtonGroup.transform.GetChild(i).gameObject;
                row.SetActive(i < count);
                if(i < count)
                {
                    // Chapters are open up to and including the reached chapter: with reached
                    // chapter 1, chapters 0 and 1 are open and chapter 2 is locked.
                    row.GetComponent<ChapterButton>().Refresh(i, i <= DataController.GetInstance().GetChapter());
                }
            }
        }

        public void RefreshStageMenu(int chapter)
        {
            chapterMenu.SetActive(false);
            stageMenu.SetActive(true);
            stageMenuTitle.GetComponent<Text>().text = StoryDataController.GetInstance().GetChapterTitle(chapter);
            int reachedChapter = DataController.GetInstance().GetChapter();
            int reachedStage = DataController.GetInstance().GetStage();
            int count = StageDataController.GetInstance().GetStageLength(chapter);
            for(int i = 0; i < System.Math.Max(count, stageButtonGroup.transform.childCount); i++)
            {
                GameObject row = stageButtonGroup.transform.GetChild(i).gameObject;
                row.SetActive(i < count);
                if(i < count)
                {
                    // Earlier chapters are fully open, the reached chapter is open up to its
                    // reached stage, and later chapters are locked. With progress at chapter 1,
                    // stage 2: chapter 0 is all open, chapter 1 has stages 0 to 2 open, and
                    // chapter 2 has none.
                    bool isOpen = chapter < reachedChapter || (chapter == reachedChapter && i <= reachedStage);
                    row.GetComponent<StageButton>().Refresh(chapter, i, isOpen);
                }
            }
        }

        /// <summary>
        /// Slides the stage list out, then shows the chapter list.
        /// </summary>
        public IEnumerator ShowChapterMenuAnimation()
        {
            stageMenu.GetComponent<Animator>().Play("MoveOut");
            // WaitForSeconds uses scaled time, so the list swap waits for the clip's length under
            // the current time scale.
            yield return new WaitForSeconds(AnimationTool.GetInstance().GetAnimationTime(stageMenu.GetComponent<Animator>(), "MoveOut"));
            RefreshChapterMenu();
        }
    }
}
