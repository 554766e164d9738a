using UnityEngine;
using UnityEngine.SceneManagement;

namespace StartScene.SettingMenu
{
    public class BackButton : MonoBehaviour
    {
        public void OnClicked()
        {
            // Returns to scene 2, the same scene used after the idle logout.
            SceneManager.LoadScene(2);
        }
    }
}
