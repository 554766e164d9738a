/*
 * Fills in and plays the battle start banner, holding references to its UI objects. Refresh reads
 * the current mode from DataController. In PvP it shows the PvP block with both teams' names,
 * level names and scores. In story mode it shows the PvE block with chapter and stage titles and a
 * victory-condition row chosen by ShowPvEWinCondition. Play starts the "Play" animation, and
 * GetPlayAnimationTime reports its length so callers can time what follows.
 */
using Common.Stage;
using Common.Story;
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene.BattleStartMenu
{
    /// <summary>
    /// Serializable lets Unity store these references as part of an owning object, since the class
    /// itself is not a MonoBehaviour.
    /// </summary>
    [System.Serializable]
    public class BattleStartMenuController
    {
        public GameObject self;
        public GameObject pvpBlock;
        public GameObject pveBlock;
        public GameObject blueName;
        public GameObject blueLevel;
        public GameObject blueScore;
        public GameObject redName;
        public GameObject redLevel;
        public GameObject redScore;

        public GameObject pvpWinConditionTitle;
        public GameObject pvpWinConditionMode;
        public GameObject pveTitle;
        public GameObject pveDescription;
        public GameObject pveWinConditionTitle;
        public GameObject pveWinConditionMode;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }


        public void Play()
        {
            self.GetComponent<Animator>().Play("Play");
        }

        //返回Play動畫的時間
        public float GetPlayAnimationTime()
        {
            // The length comes from the clip named "Play" on self's Animator, looked up through
            // AnimationTool.
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "Play");
        }

        public void Refresh()
        {
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                pveBlock.SetActive(false);
                pvpBlock.SetActive(true);
                redName.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetRedTeamName();
                blueName.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetBlueTeamName();
                redLevel.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetRedTeamLevelName();
                blueLevel.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetBlueTeamLevelName();
                redScore.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetRedTeamScore().ToString();
                blueScore.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetBlueTeamScore().ToString();
                // The PvP win-condition rows are always shown on this path; the PvE rows are not
                // touched here.
                pvpWinConditionTitle.SetActive(true);
                pvpWinConditionMode.SetActive(true);
            }
            else
            {
                pveBlock.SetActive(true);
                pvpBlock.SetActive(false);
                // The same chapter and stage pair selects both titles and the victory mode.
                int chapter = DataController.GetInstance().GetStoryModeChapter();
                int stage = DataController.GetInstance().GetStoryModeStage();

                pveTitle.GetComponent<UnityEngine.UI.Text>().text = StoryDataController.GetInstance().GetChapterTitle(chapter);
                pveDescription.GetComponent<UnityEngine.UI.Text>().text = StoryDataController.GetInstance().GetStageTitle(chapter, stage);
                ShowPvEWinCondition(chapter, stage);
            }
        }

        private void ShowPvEWinCondition(int chapter, int stage)
        {

            // The first stages of chapter 0 show no win condition: e.g. chapter 0 stage 3 hides
            // both rows, while stage 5 goes on to the victory-mode switch.
            if (chapter == 0 && stage < 5)
            {
                pveWinConditionTitle.SetActive(false);
                pveWinConditionMode.SetActive(false);
                return;
            }
            switch (StageDataController.GetInstance().GetVictoryMode(chapter, stage))
            {
                // Only KillAll and KillKing show a condition row with fixed text; every other
                // listed mode hides both rows.
                case VictoryMode.KillAll:
                    pveWinConditionTitle.SetActive(true);
                    pveWinConditionMode.SetActive(true);
                    pveWinConditionMode.GetComponent<UnityEngine.UI.Text>().text = "擊倒所有敵人";
                    break;
                case VictoryMode.KillKing:
                    pveWinConditionTitle.SetActive(true);
                    pveWinConditionMode.SetActive(true);
                    pveWinConditionMode.GetComponent<UnityEngine.UI.Text>().text = "擊倒敵方國王";
                    break;
                case VictoryMode.ElfReturn:
                    pveWinConditionTitle.SetActive(false);
                    pveWinConditionMode.SetActive(false);
                    break;
                case VictoryMode.ElfToTarget:
                    pveWinConditionTitle.SetActive(false);
                    pveWinConditionMode.SetActive(false);
                    break;
                case VictoryMode.KingTouchDown:
                    pveWinConditionTitle.SetActive(false);
                    pveWinConditionMode.SetActive(false);
                    break;
                case VictoryMode.TouchDown:
                    pveWinConditionTitle.SetActive(false);
                    pveWinConditionMode.SetActive(false);
                    break;
                // An unlisted mode leaves both rows as an earlier Refresh set them.
                default:
                    break;
            }

        }

    }
}
