/*
 * Wraps the Q&A menu's root GameObject. It shows or hides it, plays its ZoomIn or ZoomOut animator
 * state, and reports the ZoomOut duration so a caller can deactivate the menu after that animation
 * ends.
 */
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene
{
    namespace QAMenu
    {
        [System.Serializable]
        public class QAMenuController
        {
            public GameObject self = null; //該物件本身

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
}
