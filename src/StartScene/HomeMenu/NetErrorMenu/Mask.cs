/*
 * Closes the network error popup when its mask is clicked: it plays ZoomOut and invokes
 * CloseNetErrorMenu after that clip's length.
 */
using UnityEngine;

namespace StartScene.HomeMenu.NetErrorMenu
{
    public class Mask : MonoBehaviour
    {
        public Mask()
        {

        }

        public void OnClicked()
        {
            MainController.GetInstance().netErrorMenu.ZoomOut();
            float closeTime = MainController.GetInstance().netErrorMenu.GetZoomOutTime();
            Invoke("CloseNetErrorMenu", closeTime);
        }

        /// <summary>
        /// Being private does not stop Invoke, which looks the method up by name.
        /// </summary>
        private void CloseNetErrorMenu()
        {
            MainController.GetInstance().netErrorMenu.Deactive();
        }
    }
}
