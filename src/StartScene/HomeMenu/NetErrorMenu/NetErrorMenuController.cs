/*
 * Wraps the network error popup: it turns the popup on and off, reports whether it is shown, and
 * plays its zoom animations. It gives the ZoomOut length its Mask waits for and writes an info
 * string into a Text component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.HomeMenu.NetErrorMenu
{
    [System.Serializable]
    public class NetErrorMenuController
    {
        public GameObject self;
        public GameObject infoText;

        public NetErrorMenuController()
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

        public void Refresh(string info)
        {
            // infoText must carry a Text component, and the given string replaces the previous
            // message entirely.
            infoText.GetComponent<Text>().text = info;
        }
    }
}
