/*
 * Drives the home play menu: its MoveIn, MoveOut and Talk animations, the greeting and battle
 * buttons, and a talk bubble whose content pages are shown one at a time. Refresh sets the
 * greeting and button visibility from the user's chapter and returns to page 0. ShowLevelContent
 * fills the level and score texts and then shows page 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Level;

namespace StartScene.HomeMenu.PlayMenu
{
    [System.Serializable]
    public class PlayMenuController
    {
        public GameObject self;

        public GameObject nameText;
        public GameObject levelText;
        public GameObject scoreText;

        public GameObject pveBattleButton;
        public GameObject pveBattleText;
        public GameObject pvpBattleButton;
        public GameObject levelInfoButton;

        public GameObject talkBlock;
        /// <summary>
        /// Pages of the talk bubble; ShowContent leaves only the page at the given index active.
        /// </summary>
        public GameObject[] talkContent;

        public PlayMenuController()
        {

        }

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// CrossFade with zero duration jumps straight to Normal, and Update(0) applies that in the
        /// same frame without advancing time.
        /// </summary>
        public void ResetAnimation()
        {
            self.GetComponent<Animator>().CrossFade("Normal", 0);
            self.GetComponent<Animator>().Update(0);
        }

        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void MoveIn()
        {
            self.GetComponent<Animator>().Play("MoveIn");
        }

        public void MoveOut()
        {
            self.GetComponent<Animator>().Play("MoveOut");
        }

        public float GetMoveInTime()
        {
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveIn");
        }

        public float GetMoveOutTime()
        {
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveOut");
        }

        public void TalkAnimation()
        {
            self.GetComponent<Animator>().Play("Talk");
        }

        public void Refresh()
        {
            string name = DataController.GetInstance().GetName();
            // Only an empty name gets the default; a null name is not replaced and concatenates as
            // empty text.
            if(name == string.Empty)
            {
                name = "貢丸使者";
            }
            nameText.GetComponent<Text>().text = "<color=#724d29>嗨！</color>" + name;

            int chapter = DataController.GetInstance().GetChapter();
            // In chapter 0 only the PvE button is shown, labeled for the tutorial stage. From any
            // other chapter, the level info and PvP buttons appear too and the PvE button gets its
            // regular label.
            if (chapter == 0)
            {
                levelInfoButton.SetActive(false);
                pvpBattleButton.SetActive(false);
                pveBattleButton.SetActive(true);
                pveBattleText.GetComponent<Text>().text = "進行教學關卡";
            }
            else
            {
                levelInfoButton.SetActive(true);
                pvpBattleButton.SetActive(true);
                pveBattleButton.SetActive(true);
                pveBattleText.GetComponent<Text>().text = "闖關對戰";
            }
            ShowContent(0);
        }

        public void RefreshLevelContent()
        {
            string levelString = LevelDataController.GetInstance().GetLevelName(DataController.GetInstance().GetLevel());
            levelText.GetComponent<Text>().text = levelString;
            int score = DataController.GetInstance().GetScore();
            scoreText.GetComponent<Text>().text = score.ToString();
        }

        public void ShowStartContent()
        {
            TalkAnimation();
            ShowContent(0);
        }

        public void ShowLevelContent()
        {
            TalkAnimation();
            RefreshLevelContent();
            ShowContent(1);
        }

        public void ShowContent(int index)
        {
            // Activates the page at the given index and plays its FadeIn, hiding every other page.
            // With three pages, ShowContent(1) shows only the second; an index outside the array
            // hides all of them.
            for(int i = 0; i < talkContent.Length; i++)
            {
                if(i == index)
                {
                    talkContent[i].SetActive(true);
                    talkContent[i].GetComponent<Animator>().Play("FadeIn");
                }
                else
                {
                    talkContent[i].SetActive(false);
                }
            }
        }
    }
}
