/*
 * Clicking the mask plays the info menu's ZoomOut animation, then deactivates that menu once
 * GetZoomOutTime has passed, through an Invoke by method name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.ElfMenu.ElfInfoMenu{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().elfInfoMenuController.ZoomOut();

            float zoomOutTime = MainController.GetInstance().elfInfoMenuController.GetZoomOutTime();

            Invoke("CloseSortMenu", zoomOutTime);
        }

        private void CloseSortMenu()
        {
            MainController.GetInstance().elfInfoMenuController.Deactive();
        }
    }
}
