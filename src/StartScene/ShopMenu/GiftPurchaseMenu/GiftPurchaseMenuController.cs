/*
 * Wraps the root object of the gift purchase popup. It shows and hides the popup, plays its ZoomIn
 * and ZoomOut Animator states, and reports the ZoomOut length so callers know when to hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using StartScene;
using Common.Elf_Chess;
using Common.AssetsBundleManager;
using Common.Tool;
/*
  禮物購買選單
 */
namespace StartScene.ShopMenu.GiftPurchaseMenu
{
    [System.Serializable]
    public class GiftPurchaseMenuController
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

        /*
         * 跳回第一個動畫影格
         */
        public void ResetAnimation()
        {
            // A zero-length crossfade to Normal, followed by Update(0), applies that state
            // immediately instead of on the next frame.
            self.GetComponent<Animator>().CrossFade("Normal", 0);
            self.GetComponent<Animator>().Update(0);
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
