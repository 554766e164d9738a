/*
 * Wraps the message popup: it turns the popup on and off, plays its zoom animations, and writes a
 * title and a content string into two Text components. It reports the ZoomOut length that the
 * closing coroutines in its Mask and OkButton wait for. MainController uses it for the PvP unlock
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.HomeMenu.MessageMenu
{
    [System.Serializable]
    public class MessageMenuController
    {
        public GameObject self;
        public GameObject title;
        public GameObject content;

        public MessageMenuController()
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

        /// <summary>
        /// Both GameObjects must carry a Text component, and each string replaces the previous text
        /// as given.
        /// </summary>
        public void Refresh(string titleString, string contentString)
        {
            title.GetComponent<Text>().text = titleString;
            content.GetComponent<Text>().text = contentString;
        }
    }
}
