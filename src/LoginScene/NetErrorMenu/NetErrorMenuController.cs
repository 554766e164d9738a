/*
 * Serializable wrapper around one menu GameObject: it switches the object on or off, plays its
 * "ZoomIn" animator state and reports that clip's length through AnimationTool.
 */
using UnityEngine;
using Common.Tool;

namespace LoginScene.NetErrorMenu
{
    [System.Serializable]
    public class NetErrorMenuController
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

        public float GetZoomInTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomIn");
        }
    }
}
