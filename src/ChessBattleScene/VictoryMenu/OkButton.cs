using Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ChessBattleScene.VictoryMenu
{
    /// <summary>
    /// 完成按鈕: leaves the battle for the start scene.
    /// </summary>
    public class OkButton : MonoBehaviour
    {
        public void OnClicked()
        {
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().talkBlockClick);

            MainController.GetInstance().battleMenu.Resume();

            SceneManager.LoadScene(Config.StartSceneIndex);
        }
    }
}
