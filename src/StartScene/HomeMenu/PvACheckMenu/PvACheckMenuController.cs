/*
 * Wraps the AI challenge confirm popup: it turns the popup on and off, reports whether it is
 * shown, and plays its ZoomIn and ZoomOut states. It returns the ZoomOut length that BattleButton
 * and Mask wait for before deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Level;

namespace StartScene.HomeMenu.PvACheckMenu
{
    [System.Serializable]
    public class PvACheckMenuController
    {
        public GameObject self;

        public PvACheckMenuController()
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
