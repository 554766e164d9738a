/*
 * Wraps the Elo info popup: it turns the popup on and off, plays its zoom animations, reports the
 * ZoomOut length, and writes the loss adjustment into the score text. MainController fills and
 * shows it through CheckAndShowEloInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Level;

namespace StartScene.HomeMenu.EloInfoMenu
{
    [System.Serializable]
    public class EloInfoMenuController
    {
        public GameObject self;
        public GameObject score;

        public EloInfoMenuController()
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

        public void Refresh(int eloAdjustValue)
        {
            // The text is a fixed label, a minus sign and the value, so passing 28 shows the label
            // followed by "-28".
            score.GetComponent<Text>().text = "積分-" + eloAdjustValue.ToString();
        }
    }
}
