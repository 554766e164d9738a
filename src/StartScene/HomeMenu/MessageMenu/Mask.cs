/*
 * Closes the message popup when its mask is clicked: ZoomOut plays, then a coroutine waits for
 * that clip's length and deactivates the popup.
 */
using UnityEngine;

namespace StartScene.HomeMenu.MessageMenu
{
    public class Mask : MonoBehaviour
    {
        public Mask()
        {

        }

        public void OnClicked()
        {
            MainController.GetInstance().messageMenu.ZoomOut();
            float closeTime = MainController.GetInstance().messageMenu.GetZoomOutTime();
            // The coroutine is started on MainController, so it belongs to that object rather than
            // to this mask.
            MainController.GetInstance().StartCoroutine(CloseMessageMenu(closeTime));
        }

        public System.Collections.IEnumerator CloseMessageMenu(float delay)
        {
            yield return new WaitForSeconds(delay);
            MainController.GetInstance().messageMenu.Deactive();
        }
    }
}
