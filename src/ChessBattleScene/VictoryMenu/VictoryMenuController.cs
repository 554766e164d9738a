/*
 * Fills the victory panel's reward blocks and plays its entrance clip, "Play" or "PlayAsPvE" as
 * the caller chooses. Refresh always shows the gold. Outside every PvP mode it hides the score
 * block. Inside PvP it picks the score text by mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.VictoryMenu
{
    /// <summary>
    /// 勝利選單
    /// </summary>
    [Serializable]
    public class VictoryMenuController
    {
        public GameObject self;
        public GameObject scoreBlock;
        public GameObject moneyBlock;
        public GameObject scoreValueObj;
        public GameObject moneyValueObj;
        public GameObject rewardFinishedObj;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Play()
        {
            self.GetComponent<Animator>().Play("Play");
        }

        public void PlayAsPve()
        {
            self.GetComponent<Animator>().Play("PlayAsPvE");
        }

        /// <summary>
        /// 刷新積分與金幣: PvP shows the score gained and the gold; other modes only the gold.
        /// </summary>
        public void Refresh(int score, int money)
        {
            moneyBlock.SetActive(true);
            // A money of 30 shows as "+30" in orange.
            moneyValueObj.GetComponent<Text>().text = "<color=orange>+" + money.ToString() + "</color>";
            rewardFinishedObj.SetActive(false);

            if (!DataController.GetInstance().IsAnyPvPMode())
            {
                scoreBlock.SetActive(false);
                return;
            }

            scoreBlock.SetActive(true);
            // Friend fights return here, which leaves the reward-finished mark hidden.
            if (DataController.GetInstance().IsFriendPvPMode())
            {
                scoreValueObj.GetComponent<Text>().text = "好友對戰不計分";
                return;
            }

            if (DataController.GetInstance().IsPvPCasualMode())
            {
                scoreValueObj.GetComponent<Text>().text = "休閒模式不計分";
            }
            else
            {
                scoreValueObj.GetComponent<Text>().text = "(<color=green>+" + score.ToString() + "</color>)" + "積分";
            }

            // Only casual and scored PvP fights reach this step. The mark shows when
            // GetRewardTimes returns zero or less, so a casual win can show it too.
            rewardFinishedObj.SetActive(DataController.GetInstance().GetRewardTimes() <= 0);
        }
    }
}
