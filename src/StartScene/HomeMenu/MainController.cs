/*
 * Root component of the home menu; it holds the play menu and every popup controller. Init and
 * Refresh both hide all popups and show and refresh the play menu. The CheckAndShow methods then
 * each open at most one popup, based on cached data. eloAdjustInfoValue carries a pending Elo loss
 * from SetEloAdjustInfoValue to CheckAndShowEloInfo, which uses it up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using StartScene.HomeMenu.DetailMenu;
using StartScene.HomeMenu.EloInfoMenu;
using StartScene.HomeMenu.MessageMenu;
using StartScene.HomeMenu.NetErrorMenu;
using StartScene.HomeMenu.PlayMenu;
using StartScene.HomeMenu.PvACheckMenu;
using StartScene.HomeMenu.PvEMenu;
using StartScene.HomeMenu.PvPCheckMenu;
using StartScene.HomeMenu.RewardMenu;
using Common.Level;

namespace StartScene.HomeMenu
{
    public class MainController : MonoBehaviour
    {
        public GameObject self;

        public PlayMenuController playMenu;
        public PvPCheckMenuController pvpCheckMenu;
        public PvACheckMenuController pvaCheckMenu;
        public PvEMenuController pveMenu;
        public DetailMenuController detailMenu;
        public RewardMenuController rewardMenu;
        public EloInfoMenuController eloInfoMenu;
        public MessageMenuController messageMenu;
        public NetErrorMenuController netErrorMenu;
        public UpdateMenu.UpdateMenuController updateMenu;

        private int eloAdjustInfoValue;

        public MainController()
        {

        }

        /// <summary>
        /// Searches the loaded scenes on every call rather than caching the result, and returns
        /// null when no active MainController exists. Click handlers call it several times per
        /// click.
        /// </summary>
        public static MainController GetInstance()
        {
            return GameObject.FindObjectOfType<MainController>();
        }

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            // The play menu is reset to its Normal state first, while the object is still active.
            this.playMenu.ResetAnimation();
            self.SetActive(false);
        }

        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void MoveIn()
        {
            playMenu.MoveIn();
        }

        public void MoveOut()
        {
            playMenu.MoveOut();
        }

        public float GetMoveInTime()
        {
            return playMenu.GetMoveInTime();
        }

        public float GetMoveOutTime()
        {
            return playMenu.GetMoveOutTime();
        }

        public void Init()
        {
            playMenu.Active();
            playMenu.Refresh();
            pvpCheckMenu.Deactive();
            pvaCheckMenu.Deactive();
            detailMenu.Deactive();
            rewardMenu.Deactive();
            pveMenu.Deactive();
            eloInfoMenu.Deactive();
            messageMenu.Deactive();
            netErrorMenu.Deactive();
            updateMenu.Deactive();
            // Clears any pending Elo adjustment, so a freshly shown home menu has no Elo popup
            // queued.
            this.eloAdjustInfoValue = 0;
        }

        public void Refresh()
        {
            pvpCheckMenu.Deactive();
            pvaCheckMenu.Deactive();
            pveMenu.Deactive();
            detailMenu.Deactive();
            rewardMenu.Deactive();
            eloInfoMenu.Deactive();
            messageMenu.Deactive();
            netErrorMenu.Deactive();
            updateMenu.Deactive();
            playMenu.Active();
            playMenu.Refresh();
            this.eloAdjustInfoValue = 0;
        }

        /// <summary>
        /// Stores a pending loss value. The next CheckAndShowEloInfo shows it and clears it, and
        /// Init or Refresh drop it.
        /// </summary>
        public void SetEloAdjustInfoValue(int value)
        {
            this.eloAdjustInfoValue = value;
        }

        /// <summary>
        /// Opens the PvE menu on the chapter 0 stage list, but only when the cached flag says the
        /// user played PvE and the user is still in chapter 0.
        /// </summary>
        public void CheckAndShowLearningStage()
        {
            bool isPlayPvE = DataController.GetInstance().GetIsPlayPvE();
            if(isPlayPvE == false)
            {
                return;
            }
            int chapter = DataController.GetInstance().GetChapter();
            if(chapter != 0)
            {
                return;
            }
            pveMenu.Active();
            pveMenu.ZoomIn();
            pveMenu.RefreshStageMenu(0);
        }

        public void CheckAndShowEloInfo()
        {
            // Zero means nothing is pending. A nonzero value is shown unless the user is at
            // BronzeLv1, and it is cleared in both cases, so each stored value can raise the popup
            // at most once.
            if(eloAdjustInfoValue != 0)
            {
                if (DataController.GetInstance().GetLevel() != LevelType.BronzeLv1)
                {
                    eloInfoMenu.Refresh(eloAdjustInfoValue);
                    eloInfoMenu.Active();
                    eloInfoMenu.ZoomIn();
                }
                eloAdjustInfoValue = 0;
            }
        }

        /// <summary>
        /// The chapter is checked first so the one-shot unlock marker is not used up while the user
        /// is in chapter 0. Once IsShowUnLockPvP returns true, the marker is already cleared, so
        /// the message appears only once.
        /// </summary>
        public void CheckAndShowUnlockPvPMessage()
        {
            int chapter = DataController.GetInstance().GetChapter();
            if(chapter > 0)
            {
                bool isShow = DataController.GetInstance().IsShowUnLockPvP();
                if(isShow == true)
                {
                    Debug.Log("unlock pvp");
                    messageMenu.Active();
                    messageMenu.ZoomIn();
                    messageMenu.Refresh("恭喜！", "PvP線上對戰已經解鎖");
                }
            }
        }
    }
}
