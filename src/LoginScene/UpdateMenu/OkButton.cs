using UnityEngine;

namespace LoginScene.UpdateMenu
{
    public class OkButton : MonoBehaviour
    {
        /// <summary>
        /// Sends the player to the store page for the current platform; elsewhere the app quits.
        /// </summary>
        public void OnClicked()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=com.elrizo.magicmeatball");
                ZoomOutUpdateMenu();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/com.elrizo.magicmeatball");
                ZoomOutUpdateMenu();
            }
            else
            {
                ZoomOutUpdateMenu();
                Application.Quit();
            }
        }

        /// <summary>
        /// Hides the dialog once its ZoomOut animation has played.
        /// </summary>
        public void ZoomOutUpdateMenu()
        {
            MainController.GetInstance().updateMenu.ZoomOut();
            float closeTime = MainController.GetInstance().updateMenu.GetZoomOutTime();
            Invoke("CloseUpdateMenu", closeTime);
        }

        public void CloseUpdateMenu()
        {
            MainController.GetInstance().updateMenu.Deactive();
        }
    }
}
