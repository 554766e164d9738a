/*
 * Dismisses the Elo info popup on click. It plays the popup's ZoomOut and, once the clip's length
 * has passed, invokes CloseEloInfoMenu by name to deactivate it.
 */
using UnityEngine;

namespace StartScene.HomeMenu.EloInfoMenu
{
    public class OkButton : MonoBehaviour
    {
        public OkButton()
        {

        }

        public void OnClicked()
        {
            MainController.GetInstance().eloInfoMenu.Active();
            MainController.GetInstance().eloInfoMenu.ZoomOut();
            float closeTime = MainController.GetInstance().eloInfoMenu.GetZoomOutTime();
            Invoke("CloseEloInfoMenu", closeTime);
        }

        public void CloseEloInfoMenu()
        {
            MainController.GetInstance().eloInfoMenu.Deactive();
        }
    }
}
