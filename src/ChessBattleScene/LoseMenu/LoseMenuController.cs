/*
 * Holds the lose screen's scene objects and fills them after a defeat. Active, Deactive and
 * IsActive toggle and read the root object, while Play and PlayAsPve each start a different
 * Animator state on it. Refresh chooses, by match mode and the player's tier, which of the
 * no-deduction hint, score block and reward marker are visible, and writes the score and coin
 * texts. Outside PvP, Refresh hides both blocks and writes nothing. The scene controller calls
 * Refresh with the server's score offset and reward for ranked play, and with zeros in friend
 * matches.
 */
using System;
using ChessBattleScene;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.LoseMenu
{
    /// <summary>
    /// 失敗選單
    /// </summary>
    [Serializable]
    public class LoseMenuController
    {

        /// <summary>
        /// 自己
        /// </summary>
        public GameObject self;

        /// <summary>
        /// 不會扣分提示
        /// </summary>
        public GameObject noReductHint;

        /// <summary>
        /// 分數區塊
        /// </summary>
        public GameObject scoreBlock;

        /// <summary>
        /// 金幣區塊
        /// </summary>
        public GameObject moneyBlock;

        /// <summary>
        /// 分數值
        /// </summary>
        public GameObject scoreValueObj;

        /// <summary>
        /// 金幣(幣)
        /// </summary>
        public GameObject moneyValueObj;

        /// <summary>
        /// 獎勵完成物件
        /// </summary>
        public GameObject rewardFinishedObj;

        /// <summary>
        /// 顯示失敗選單
        /// </summary>
        public void Active()
        {
            self.SetActive(true);
        }

        /// <summary>
        /// 關閉失敗選單
        /// </summary>
        public void Deactive()
        {
            self.SetActive(false);
        }
        /// <summary>
        /// 檢查是否顯示
        /// </summary>
        /// <returns></returns>
        public bool IsActive()
        {
            // activeSelf reports only this object's own flag, so it can be true while a parent is
            // inactive.
            return self.activeSelf;
        }

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            self.GetComponent<Animator>().Play("Play");
        }

        /// <summary>
        /// 播放
        /// </summary>
        public void PlayAsPve()
        {
            // The two entry points differ only in the Animator state they start; the controller
            // must have a state with each name.
            self.GetComponent<Animator>().Play("PlayAsPvE");
        }

        /// <summary>
        /// 刷新積分與金幣
        /// </summary>
        /// <param name="score">積分</param>
        /// <param name="money">金幣</param>
        public void Refresh(int score, int money)
        {

            bool isAnyPvPMode = DataController.GetInstance().IsAnyPvPMode();

            // Every PvP mode goes through one of four branches: friend matches return early, and
            // the others continue to the reward marker and coin update below.
            if (isAnyPvPMode)
            {
                // 取得玩家段位
                Common.Level.LevelType bLevel = DataController.GetInstance().GetBlueTeamLevel();

                // Friend matches are checked first, so their fixed message is shown even when the
                // player's tier is the newcomer one.
                if (DataController.GetInstance().IsFriendPvPMode())
                {
                    // 如果是朋友對戰

                    // 不顯示不滅分提示
                    noReductHint.SetActive(false);

                    // 顯示積分區塊
                    scoreBlock.SetActive(true);

                    // 更新積分
                    string scoreMsg =  "好友對戰不計分";

                    scoreValueObj.GetComponent<Text>().text = scoreMsg;

                    // The reward-finished marker is forced off here, because the return below
                    // skips the reward-count check.
                    rewardFinishedObj.SetActive(false);

                    // 更新金幣
                    moneyValueObj.GetComponent<Text>().text = "<color=orange>+" + "0" + "</color>";

                    // Returning here ignores the money argument, so the coin text stays at +0.
                    return;

                }
                else if (DataController.GetInstance().IsPvPCasualMode())
                {
                    // 如果是休閒模式

                    // 不顯示不滅分提示
                    noReductHint.SetActive(false);

                    // 顯示積分區塊
                    scoreBlock.SetActive(true);

                    // 更新積分
                    string scoreMsg = "休閒模式不計分";
                    // Casual mode shows a fixed no-score message but, unlike friend mode, falls
                    // through, so the reward marker and coins still update.
                    scoreValueObj.GetComponent<Text>().text = scoreMsg;

                }
                else if (bLevel == Common.Level.LevelType.BronzeLv1)
                {
                    // 如果是新手模式就顯示不扣分提示
                    scoreBlock.SetActive(false);

                    // In ranked play, a player tier (blue team) of BronzeLv1 hides the score block
                    // entirely and shows the no-deduction hint instead.
                    noReductHint.SetActive(true);
                }
                else
                {
                    // 如果是一般级别

                    // 不顯示不滅分提示
                    noReductHint.SetActive(false);

                    // 顯示積分區塊
                    scoreBlock.SetActive(true);

                    // 更新積分
                    string scoreMsg = "(<color=red>-" + score.ToString() + "</color>)" + "積分";
                    // The score is always shown as a loss: Refresh(12, 30) writes "-12" in red
                    // inside brackets, followed by the points label.
                    scoreValueObj.GetComponent<Text>().text = scoreMsg;
                }

                // 取得獎勵次數
                int rewardTimes = DataController.GetInstance().GetRewardTimes();

                // 如果取得獎勵次數小於等於0
                if (rewardTimes <= 0)
                {
                    // A count of zero or below shows the marker that rewards are used up, and any
                    // positive count hides it.
                    rewardFinishedObj.SetActive(true);
                }
                else
                {
                    rewardFinishedObj.SetActive(false);
                }

                // 更新金幣
                string moneyMsg = "<color=orange>+" + money.ToString() + "</color>";
                // For example, money 30 becomes "+30" inside an orange colour tag, which relies on
                // the Text component's rich text support.
                moneyValueObj.GetComponent<Text>().text = moneyMsg;

            }
            else
            {
                // Outside PvP, no text is written and the no-deduction hint is left as it was.
                scoreBlock.SetActive(false);
                moneyBlock.SetActive(false);
            }

        }

    }
}
