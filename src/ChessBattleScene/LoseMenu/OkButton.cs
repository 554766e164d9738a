using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChessBattleScene.LoseMenu
{
    /// <summary>
    /// 完成按鈕
    /// </summary>
    public class OkButton : MonoBehaviour
    {

        /// <summary>
        /// 按下時
        /// </summary>
        public void OnClicked()
        {

            // 播放完成按鈕音效
            PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().talkBlockClick);

            // 恢復遊戲
            MainController.GetInstance().battleMenu.Resume();

            // 回到主城場景
            SceneManager.LoadScene(Config.StartSceneIndex);
        }
    }
}
