using UnityEngine;
using UnityEngine.SceneManagement;
using Base;

namespace LoginScene.LoginMenu
{
    public class StartButton : MonoBehaviour
    {
        /// <summary>
        /// Shows the loading screen and goes on to the start scene.
        /// </summary>
        public void OnClicked()
        {
            MainController.GetInstance().preLoadMenu.SetActive(true);
            SceneManager.LoadScene(Config.StartSceneIndex);
        }
    }
}
