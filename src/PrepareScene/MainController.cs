using UnityEngine;
using UnityEngine.SceneManagement;
using Base;
using Common.Api;
using Common.Error;
using Common.FileIO;
using Common.Loading;
using Common.Network;

namespace PrepareScene
{
    /// <summary>
    /// The game's start: keeps the prepare scene's shared objects for every later scene, readies
    /// the file paths and goes on to the login scene.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(AudioController.GetInstance().gameObject);
            DontDestroyOnLoad(ApiController.GetInstance().gameObject);
            DontDestroyOnLoad(FileController.GetInstance().gameObject);
            DontDestroyOnLoad(ErrorMenu.GetInstance().gameObject);
            DontDestroyOnLoad(ServerLoadingMenu.GetInstance().gameObject);
            DontDestroyOnLoad(MatchController.GetInstance().gameObject);
            FileController.GetInstance().Init();
            // The two overlays start hidden until something shows them.
            ErrorMenu.GetInstance().Deactive();
            ServerLoadingMenu.GetInstance().Deactive();
            SceneManager.LoadScene(Config.LoginSceneIndex);
        }
    }
}
