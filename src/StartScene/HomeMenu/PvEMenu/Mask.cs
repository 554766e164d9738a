using UnityEngine;

namespace StartScene.HomeMenu.PvEMenu
{
    public class Mask : MonoBehaviour
    {
        /// <summary>
        /// Closes the story dialog after its ZoomOut clip.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().pveMenu.ZoomOut();
            Invoke("ClosePvEMenu", MainController.GetInstance().pveMenu.GetZoomOutTime());
        }

        public void ClosePvEMenu()
        {
            MainController.GetInstance().pveMenu.Deactive();
        }
    }
}
