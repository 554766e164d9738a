/*
 * Uses the same close path as the message popup's mask: on click ZoomOut plays, and a coroutine
 * started on MainController waits for that clip's length before deactivating the popup.
 */
using UnityEngine;
using Common.Datacache;
using Common.Level;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

namespace StartScene.HomeMenu.MessageMenu
{
    public class OkButton : MonoBehaviour
    {
        public OkButton()
        {

        }

        public void OnClicked()
        {
            MainController.GetInstance().messageMenu.ZoomOut();
            float closeTime = MainController.GetInstance().messageMenu.GetZoomOutTime();
            MainController.GetInstance().StartCoroutine(CloseMessageMenu(closeTime));
        }

        public System.Collections.IEnumerator CloseMessageMenu(float delay)
        {
            // WaitForSeconds counts scaled game time, so the wait lasts as long as the clip only
            // while the time scale is 1.
            yield return new WaitForSeconds(delay);
            MainController.GetInstance().messageMenu.Deactive();
        }
    }
}
