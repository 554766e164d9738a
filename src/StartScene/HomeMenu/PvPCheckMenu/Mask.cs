using UnityEngine;

namespace StartScene.HomeMenu.PvPCheckMenu
{
    public class Mask : MonoBehaviour
    {
        /// <summary>
        /// Cancels the online match: the dialog closes after ZoomOut.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().pvpCheckMenu.ZoomOut();
            Invoke("CloseCheckMenu", MainController.GetInstance().pvpCheckMenu.GetZoomOutTime());
        }

        public void CloseCheckMenu()
        {
            MainController.GetInstance().pvpCheckMenu.Deactive();
        }
    }
}
