/*
 * Opens the hint panel on click: it turns on the mask and block through the scene's hint menu
 * first, then plays the menu's entrance animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.HintMenu
{
    /// <summary>
    /// 提示按鈕
    /// </summary>
    public class HintButton : MonoBehaviour
    {
        /// <summary>
        /// 點擊時
        /// </summary>
        public void OnClicked()
        {
            // 顯示區塊
            MainController.GetInstance().hintMenu.DisplayBlock();

            MainController.GetInstance().hintMenu.ShowIn();
        }
    }
}
