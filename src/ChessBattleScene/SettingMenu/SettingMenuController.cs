/*
 * Holds the in-battle settings panel. It shows or hides the panel through self, plays its ZoomIn
 * and ZoomOut states, and gives the zoom-out length so callers such as the mask and the surrender
 * button can wait before they deactivate it. Init loads the music and sound toggles from saved
 * settings and fills in the win-condition text. Any PvP mode gets the fixed knock-out-the-king
 * text. Otherwise the text comes from the victory mode of the current story chapter and stage.
 */
using ChessBattleScene.BattleMenu;
using Common.Datacache;
using Common.Stage;
using Common.Tool;
using PrepareScene;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ChessBattleScene.SettingMenu
{
    [System.Serializable]
    public class SettingMenuController
    {
        public GameObject self;

        public GameObject musicToggle;
        public GameObject soundToggle;

        public GameObject winConditionTitle;
        public GameObject winConditionMode;

        // Use this for initialization
        public SettingMenuController()
        {

        }

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }
        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }
        /// <summary>
        /// Reads the length of the ZoomOut clip from the Animator so callers can wait exactly that
        /// long with a realtime wait before they hide the panel.
        /// </summary>
        public float GetZoomOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }

        /// <summary>
        /// The toggles are refreshed first, and this also applies their audio state, before the
        /// win-condition text is set.
        /// </summary>
        public void Init()
        {
            musicToggle.GetComponent<MusicButton>().Refresh();
            soundToggle.GetComponent<SoundButton>().Refresh();

            //勝利條件初始化
            if ( DataController.GetInstance().IsAnyPvPMode() )
            {
                // PvP uses the same king text as the KillKing victory mode in PvE.
                winConditionMode.GetComponent<Text>().text = "擊倒敵方國王";
            }
            else
            {
                int chapter = DataController.GetInstance().GetStoryModeChapter();
                int stage = DataController.GetInstance().GetStoryModeStage();
                ShowPvEWinCondition( chapter, stage );
            }
        }

        //PvE模式
        private void ShowPvEWinCondition(int chapter, int stage)
        {
            switch (StageDataController.GetInstance().GetVictoryMode(chapter, stage))
            {
                case VictoryMode.KillAll:
                    {
                        winConditionMode.GetComponent<Text>().text = "擊倒所有敵人";
                        break;
                    }
                case VictoryMode.KillKing:
                    {
                        winConditionMode.GetComponent<Text>().text = "擊倒敵方國王";
                        break;
                    }
                case VictoryMode.ElfReturn:
                    {
                        winConditionMode.GetComponent<Text>().text = "召喚一個貢丸";
                        break;
                    }
                case VictoryMode.ElfToTarget:
                    {
                        winConditionMode.GetComponent<Text>().text = "將貢丸移動到指定地點";
                        break;
                    }
                case VictoryMode.KingTouchDown:
                    {
                        winConditionMode.GetComponent<Text>().text = "讓我方國王達陣";
                        break;
                    }
                case VictoryMode.TouchDown:
                    {
                        winConditionMode.GetComponent<Text>().text = "讓我方貢丸達陣";
                        break;
                    }
            }
        }

    }
}
