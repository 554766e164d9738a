/*
 * Holds the scene objects of the battle hint panel and drives it as a serialized field on the
 * scene controller, not as its own component. Init fills the five text objects from the current
 * stage's data, or just hides the whole menu in any PvP mode. The hint button calls DisplayBlock
 * then ShowIn. The mask and OK button call ShowOut, read GetShowOutTime, and call CloseBlock after
 * that delay, so the exit animation can finish before the block disappears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.HintMenu
{
    /// <summary>
    /// 提示選單
    /// </summary>
    [Serializable]
    public class HintMenuController
    {
        /// <summary>
        /// 自身
        /// </summary>
        public GameObject self;

        /// <summary>
        /// 遮罩
        /// </summary>
        public GameObject mask;

        /// <summary>
        /// 提示按鈕
        /// </summary>
        public GameObject hintButton;

        /// <summary>
        /// 區塊
        /// </summary>
        public GameObject block;

        /// <summary>
        /// 標題
        /// </summary>
        public GameObject title;

        /// <summary>
        /// 操作標題
        /// </summary>
        public GameObject opTitle;

        /// <summary>
        /// 操作內容
        /// </summary>
        public GameObject opText;

        /// <summary>
        /// 提示標題
        /// </summary>
        public GameObject hintTitle;

        /// <summary>
        /// 提示內容
        /// </summary>
        public GameObject hintText;

        /// <summary>
        /// 顯示提示選單
        /// </summary>
        public void Active()
        {
            self.SetActive(true);
        }

        /// <summary>
        /// 關閉提示選單
        /// </summary>
        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// 播放進入動畫
        /// </summary>
        public void ShowIn()
        {
            // Plays the Animator state named ShowIn on self, so self must carry an Animator that
            // has a state of that name.
            self.GetComponent<Animator>().Play("ShowIn");
        }

        /// <summary>
        /// 播放離開動畫
        /// </summary>
        public void ShowOut()
        {
            self.GetComponent<Animator>().Play("ShowOut");
        }


        /// <summary>
        /// 取得播放離開動畫時間
        /// </summary>
        /// <returns></returns>
        public float GetShowOutTime()
        {
            // The mask and OK button use this ShowOut clip length as the delay before CloseBlock,
            // so changing the clip changes how long the block stays visible.
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ShowOut");
        }

        /// <summary>
        /// 初始化提示選單
        /// </summary>
        public void Init()
        {

            // 如果是PvP模式則關閉提示選單
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                // In PvP the menu is hidden and the texts are left as they were; returning here
                // keeps the stage getters from being called at all.
                Deactive();
                return;
            }

            // 設定故事標題
            string title = DataController.GetInstance().GetStageTipTitle();
            // Each local shares its name with a field, so this. is needed to reach the GameObject;
            // the Text component is looked up on every call rather than cached.
            this.title.GetComponent<Text>().text = title;

            // 設定操作標題
            string opTitle = DataController.GetInstance().GetStageOpTitle();
            this.opTitle.GetComponent<Text>().text = opTitle;

            // 設定操作內容
            string opText = DataController.GetInstance().GetStageOpText();
            this.opText.GetComponent<Text>().text = opText;

            // 設定提示標題
            string hintTitle = DataController.GetInstance().GetStageHintTitle();
            this.hintTitle.GetComponent<Text>().text = hintTitle;
            
            // 設定提示內容
            string hintText = DataController.GetInstance().GetStageHintText();
            this.hintText.GetComponent<Text>().text = hintText;

        }

        /// <summary>
        /// 關閉提示區塊
        /// </summary>
        public void CloseBlock()
        {
            // Mask and block are switched together, so the clickable mask that closes the panel
            // exists exactly while the block is shown.
            mask.SetActive(false);
            block.SetActive(false);
        }

        /// <summary>
        /// 顯示提示區塊
        /// </summary>
        public void DisplayBlock()
        {
            mask.SetActive(true);
            block.SetActive(true);
        }

    }
}
