/*
 * A stage row in the story dialog. Refresh stores the chapter, stage and open state given by
 * PvEMenuController and shows the title and lock. A tap on an open row records the chosen stage in
 * DataController, closes the dialog after its ZoomOut clip and starts the PvE battle coroutine on
 * MainController.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Story;
using PrepareScene;

namespace StartScene.HomeMenu.PvEMenu
{
    /// <summary>
    /// A stage row: shows the stage title and, once the player has reached it, records the stage
    /// and starts the story battle.
    /// </summary>
    public class StageButton : MonoBehaviour
    {
        public GameObject titleText;
        public GameObject lockMark;
        private int chapter;
        private int stage;
        private bool isOpen;

        public void Refresh(int chapterIndex, int stageIndex, bool open)
        {
            chapter = chapterIndex;
            stage = stageIndex;
            isOpen = open;
            titleText.GetComponent<Text>().text = StoryDataController.GetInstance().GetStageTitle(chapter, stage);
            lockMark.SetActive(!isOpen);
        }

        public void OnClicked()
        {
            // Locked rows ignore taps entirely, with no sound.
            if(!isOpen)
            {
                return;
            }
            DataController.GetInstance().RecordPvEBattleChapterAndStage(chapter, stage);
            DataController.GetInstance().RecordUserPlayPvEToFlash(true);
            MainController.GetInstance().pveMenu.ZoomOut();
            Invoke("ClosePvEMenu", MainController.GetInstance().pveMenu.GetZoomOutTime());

            AudioController.GetInstance().StopBackgroundMusic();
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().startFindMatch);
            // The coroutine runs on MainController, so it continues after this row's dialog is
            // deactivated.
            StartScene.MainController.GetInstance().StartCoroutine(StartScene.MainController.GetInstance().BattlePvE());
        }

        public void ClosePvEMenu()
        {
            MainController.GetInstance().pveMenu.Deactive();
        }
    }
}
