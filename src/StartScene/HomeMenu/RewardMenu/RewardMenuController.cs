using UnityEngine;

namespace StartScene.HomeMenu.RewardMenu
{
    /// <summary>
    /// Reward dialog of the home menu; the home menu only closes it.
    /// </summary>
    [System.Serializable]
    public class RewardMenuController
    {
        public GameObject self;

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
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }
    }
}
