using UnityEngine;
using Common.Tool;

namespace LoginScene.UpdateMenu
{
    /// <summary>
    /// Dialog asking the player to update the app, shown when the server's version differs.
    /// </summary>
    [System.Serializable]
    public class UpdateMenuController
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
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }
    }
}
