/*
 * Cancels the AI challenge popup when its mask is clicked: ZoomOut plays, and CloseCheckMenu is
 * invoked by name after the clip's length to deactivate it. No battle data is recorded.
 */
using UnityEngine;

namespace StartScene.HomeMenu.PvACheckMenu
{
    public class Mask : MonoBehaviour
    {
        public Mask()
        {

        }

        public void OnClicked()
        {
            MainController.GetInstance().pvaCheckMenu.Active();
            MainController.GetInstance().pvaCheckMenu.ZoomOut();
            float closeTime = MainController.GetInstance().pvaCheckMenu.GetZoomOutTime();
            Invoke("CloseCheckMenu", closeTime);
        }

        public void CloseCheckMenu()
        {
            MainController.GetInstance().pvaCheckMenu.Deactive();
        }
    }
}
