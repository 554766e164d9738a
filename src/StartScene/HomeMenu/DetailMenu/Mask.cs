/*
 * Closes the detail popup when its mask is clicked: the popup plays ZoomOut, and a delayed Invoke
 * deactivates it once the clip's length has passed.
 */
using UnityEngine;

namespace StartScene.HomeMenu.DetailMenu
{
    public class Mask : MonoBehaviour
    {
        public Mask()
        {

        }

        public void OnClicked()
        {
            // Active comes first so the object is enabled while its Animator plays ZoomOut.
            MainController.GetInstance().detailMenu.Active();
            MainController.GetInstance().detailMenu.ZoomOut();
            float closeTime = MainController.GetInstance().detailMenu.GetZoomOutTime();
            Invoke("CloseDetailMenu", closeTime);
        }

        public void CloseDetailMenu()
        {
            MainController.GetInstance().detailMenu.Deactive();
        }
    }
}
