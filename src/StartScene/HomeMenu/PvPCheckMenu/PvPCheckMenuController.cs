/*
 * Shows the online-match confirmation dialog and keeps it in step with the mode stored in
 * DataController. The mode buttons call SetMode, which writes the mode and redraws through
 * Refresh. BattleButton plays the team alert through ShowAlert and hides it after
 * GetAlertAnimationTime.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Tool;

namespace StartScene.HomeMenu.PvPCheckMenu
{
    /// <summary>
    /// Confirmation dialog for an online match: casual or ranked, and in ranked what a loss against
    /// an equal opponent costs.
    /// </summary>
    [System.Serializable]
    public class PvPCheckMenuController
    {
        public GameObject self;
        public GameObject casualModeOn;
        public GameObject scoreModeOn;
        public GameObject loseScoreText;
        public GameObject alertBlock;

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

        public void Refresh()
        {
            bool isCasual = DataController.GetInstance().IsPvPCasualMode();
            casualModeOn.SetActive(isCasual);
            scoreModeOn.SetActive(!isCasual);
            // The loss shown is the amount DataController derives from the player's own Elo.
            int loseElo = DataController.GetInstance().GetLoseEloAdjust(DataController.GetInstance().GetSelfElo());
            // Shows the label, a minus sign and the number, so a value of 15 reads as the label
            // followed by -15.
            loseScoreText.GetComponent<Text>().text = "落敗積分-" + loseElo.ToString();
            loseScoreText.SetActive(!isCasual);
            // Every redraw hides the alert, so switching mode also dismisses a team alert that is
            // showing.
            alertBlock.SetActive(false);
        }

        public void SetMode(PvPMode mode)
        {
            DataController.GetInstance().SetPvPCasualMode(mode == PvPMode.Casual);
            Refresh();
        }

        public void ShowAlert()
        {
            alertBlock.SetActive(true);
            // The block is activated before Play, since an inactive object's Animator does not
            // play.
            alertBlock.GetComponent<Animator>().Play("Play");
        }

        public float GetAlertAnimationTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(alertBlock.GetComponent<Animator>(), "Play");
        }

        public void CloseAlert()
        {
            alertBlock.SetActive(false);
        }
    }
}
