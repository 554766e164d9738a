/*
 * Closes the hint panel when the mask is clicked: it starts the menu's ShowOut animation, then
 * uses Invoke to call CloseHintBlock after that clip's length. Invoke's delay runs on scaled game
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.HintMenu
{
    /// <summary>
    /// 提示遮罩
    /// </summary>
    public class Mask : MonoBehaviour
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
