/*
 * Wraps one menu GameObject: it shows and hides the menu, plays its ZoomIn and ZoomOut Animator
 * states, and reports how long ZoomOut lasts so a caller can wait before hiding it. It also keeps
 * the id given to Refresh until the menu is hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Common.Datacache;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;


namespace StartScene.FriendMenu.RemoveMenu
{
    [System.Serializable]
    public class RemoveMenuController
    {
        public GameObject self;

        private string currentMid;

        public RemoveMenuController()
        {

        }

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            // The stored id is cleared before the menu is hidden, so the menu holds no id until
            // Refresh is called again.
            this.currentMid = string.Empty;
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
            Animator animator = self.GetComponent<Animator>();
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(animator, "ZoomOut");
        }

        public void Refresh(string mid)
        {
            currentMid = mid;
        }
    }
}
