using UnityEngine;
using UnityEngine.SceneManagement;
using Base;

namespace StartScene.SettingMenu
{
    public class BackButton : MonoBehaviour
    {
        public void OnClicked()
        {
            // Returns to the login scene, the same scene used after the idle logout.
            SceneManager.LoadScene(Config.LoginSceneIndex);
        }
    }
}
