/*
 * Closes the hint panel from its OK button: it starts the ShowOut animation, then uses Invoke to
 * call CloseHintBlock once the clip's length has passed. Invoke's delay runs on scaled game time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.HintMenu
{
    /// <summary>
    /// Ok按鈕
    /// </summary>
    public class OkButton : MonoBehaviour
    {

        /// <summary>
        /// 點擊時
        /// </summary>
        public void OnClicked()
        {
            // 顯示離開提示
            MainController.GetInstance().hintMenu.ShowOut();

            // 取得時間
            float time = MainController.GetInstance().hintMenu.GetShowOutTime();

            // 延遲關閉提示區塊
            Invoke("CloseHintBlock", time);
        }

        /// <summary>
        /// 關閉提示區塊
        /// </summary>
        private void CloseHintBlock()
        {
            MainController.GetInstance().hintMenu.CloseBlock();
        }
    }
}
