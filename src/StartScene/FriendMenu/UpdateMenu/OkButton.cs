/*
 * Click handler that opens the app store page on Android or iOS and quits the application on any
 * other platform. In every branch it first plays the update menu's ZoomOut and schedules the
 * menu's deactivation for when that animation ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Common.Datacache;
using Common.Level;

namespace StartScene.FriendMenu.UpdateMenu
{
    public class OkButton : MonoBehaviour
    {
        public OkButton()
        {

        }

        public void OnClicked()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=com.elrizo.magicmeatball");
                Debug.Log("Android");
                ZoomOutUpateMenu();
            }else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/com.elrizo.magicmeatball");
                Debug.Log("IOS");
                ZoomOutUpateMenu();
            }else
            {
                Debug.Log("Quit");
                ZoomOutUpateMenu();
                Application.Quit();
            }
        }

        public void ZoomOutUpateMenu()
        {
            MainController.GetInstance().updateMenu.ZoomOut();
            float closeTime = MainController.GetInstance().updateMenu.GetZoomOutTime();
            // Invoke finds CloseUpateMenu by its name string, so renaming that method would stop
            // the menu from being hidden, with no compile error.
            Invoke("CloseUpateMenu", closeTime);
        }

        public void CloseUpateMenu()
        {
            MainController.GetInstance().updateMenu.Deactive();
        }
    }
}
