/*
 * Wraps the detail popup GameObject: it shows and hides the popup, reports whether it is shown,
 * and plays its ZoomIn and ZoomOut states. It also gives the ZoomOut length that the detail Mask
 * waits for before hiding the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Level;

namespace StartScene.HomeMenu.DetailMenu
{
    [System.Serializable]
    public class DetailMenuController
    {
        public GameObject self;

        public DetailMenuController()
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

        public bool IsActive()
        {
            // activeSelf reflects only this object's own flag, not whether its parents are active.
            return self.activeSelf;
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
