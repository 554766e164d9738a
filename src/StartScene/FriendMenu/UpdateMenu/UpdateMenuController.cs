/*
 * Wraps the update menu GameObject: it turns the menu on and off and plays its ZoomIn and ZoomOut
 * Animator states. It also asks AnimationTool for either clip's length, so callers can wait for
 * the clip to finish before they act, as the update OkButton does with ZoomOut.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Common.Datacache;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using Common.Elf_Chess;

namespace StartScene.FriendMenu.UpdateMenu
{
    [System.Serializable]
    public class UpdateMenuController
    {
        public GameObject self;

        public UpdateMenuController()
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

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        /// <summary>
        /// The state name passed here must match the one ZoomIn plays, so the returned time
        /// describes the same animation.
        /// </summary>
        public float GetZoomInTime()
        {
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomIn");
        }

        public float GetZoomOutTime()
        {
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }
    }
}
