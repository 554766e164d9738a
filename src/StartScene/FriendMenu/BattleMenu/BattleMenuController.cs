/*
 * Serializable holder of the friend battle panel's objects. The panel is shown and hidden by
 * toggling self and animated through its Animator's ZoomIn and ZoomOut states. Refresh fills the
 * name, level and score texts from a FriendData and keeps its mid, which BattleButton and the
 * remove OkButton later read through GetCurrentMid. The zoom-out and alert lengths are read from
 * the animators, so callers can close the panel or alert when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Level;
using Common.Tool;

namespace StartScene.FriendMenu.BattleMenu
{
    [System.Serializable]
    public class BattleMenuController
    {
        public GameObject self;
        public GameObject nameObj;
        public GameObject levelObj;
        public GameObject scoreObj;
        public GameObject alertBlock;

        /// <summary>
        /// Mid of the friend last passed to Refresh; null until the first Refresh.
        /// </summary>
        string currentMid;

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
            Animator anim = self.GetComponent<Animator>();
            return AnimationTool.GetInstance().GetAnimationTime(anim, "ZoomOut");
        }

        public string GetCurrentMid()
        {
            return currentMid;
        }

        public void Refresh(FriendData friendData)
        {
            currentMid = friendData.mid;
            nameObj.GetComponent<Text>().text = friendData.name;
            // The stored level int is cast to LevelType to look up both the shown level name and
            // the colour shared by the level and score texts.
            string levelName = LevelDataController.GetInstance().GetLevelName((LevelType)friendData.level);
            levelObj.GetComponent<Text>().text = levelName;
            scoreObj.GetComponent<Text>().text = friendData.score.ToString() + "分";
            levelObj.GetComponent<Text>().color = LevelDataController.GetInstance().GetLevelColor((LevelType)friendData.level);
            scoreObj.GetComponent<Text>().color = LevelDataController.GetInstance().GetLevelColor((LevelType)friendData.level);
        }

        public void ShowAlert()
        {
            // The alert block is activated before Play, because an inactive object's Animator does
            // not run. CloseAlert hides it again.
            alertBlock.SetActive(true);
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
