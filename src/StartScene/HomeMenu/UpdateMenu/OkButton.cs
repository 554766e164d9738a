/*
 * Answers the update dialog: Android and iPhone builds open their store's page for the app, and
 * any other platform quits. The dialog then zooms out and is hidden once GetZoomOutTime has
 * passed.
 */
using UnityEngine;

namespace StartScene.HomeMenu.UpdateMenu
{
    /// <summary>
    /// Sends the player to the store page for the platform; elsewhere the app quits.
    /// </summary>
    public class OkButton : MonoBehaviour
    {
        public void OnClicked()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=com.elrizo.magicmeatball");
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/com.elrizo.magicmeatball");
            }
            else
            {
                Application.Quit();
            }
            MainController.GetInstance().updateMenu.ZoomOut();
            // Deactive is delayed by the clip's length so the ZoomOut clip can finish first.
            Invoke("CloseUpdateMenu", MainController.GetInstance().updateMenu.GetZoomOutTime());
        }

        public void CloseUpdateMenu()
        {
            MainController.GetInstance().updateMenu.Deactive();
        }
    }
}
