/*
 * Serializable data tree for the campaign. AllChapterData holds chapters, and each chapter holds
 * StageData entries with rewards, win and lose modes, action permissions, story text, tips and the
 * elf lineups for both sides. Field initializers give new entries 100 gold and every movement and
 * action permission turned on.
 */
using Common.Datacache;
using UnityEngine;

namespace Common.Stage
{
    [System.Serializable]
    public class AllChapterData
    {
        public ChapterData[] allChapterData;
    }

    [System.Serializable]
    public class ChapterData
    {
        public StageData[] allStageData;
    }

    [System.Serializable]
    public class StageData
    {
        /// <summary>
        /// Stage and chapter numbers are stored on each entry separately from its position in the
        /// nested arrays, and nothing here keeps the two consistent.
        /// </summary>
        public int stage;
        public int chapter;

        public int goldReward = 100;

        public bool autoShowTip;

        public SimulatePvPData simulatePvPSetting;

        public VictoryMode victoryMode;

        public LoseMode loseMode;

        public PositionData[] targetPosition;

        public bool computerCanMove = true;
        public bool playerUseSpecificElf = true;
        public bool playerCanPunch = true;
        public bool playerCanJump = true;
        public bool playerCanMove = true;

        public StageStoryData startStoryData;
        public StageStoryData endStoryData;

        public TipsData tipData;

        public BattleElfData[] playerStageElfData;
        public BattleElfData[] enemyStageElfData;
    }

    [System.Serializable]
    public class SimulatePvPData
    {
        public bool enable;
        public AILevel aiLevel;
        public bool playerRandomElf;
        public bool computerRandomElf;
    }

    [System.Serializable]
    public class StageStoryData
    {
        public string[] text;
    }

    [System.Serializable]
    public class TipsData
    {
        public string title;
        public string opTitle;
        public string[] opText;
        public string hintTitle;
        public string[] hintText;
    }
}
