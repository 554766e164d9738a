/*
 * Defines a serializable tree of chapter and stage titles and a singleton that fills it from
 * embedded JSON or from the persistent-data file. The singleton returns titles by index and fixed
 * titles for the AI challenge codes. As with the stage controller, GetInstance loads the embedded
 * data once and LoadDataFromFile can replace it later.
 */
using System;
using UnityEngine;

using Common.FileIO;
using Base;

namespace Common.Story {
    // 故事資料
    [Serializable]
    public class StoryData {
        public ChapterData[] allChapters;
    }

    // 章節資料
    [Serializable]
    public class ChapterData {
        public int number; // 章節編號
        public string title; // 章節名稱
        public StageData[] allStages; // 關卡陣列
    }

    // 關卡資料
    [Serializable]
    public class StageData {
        /// <summary>
        /// This spelling must stay as it is, because JsonUtility matches it against the identically
        /// spelled key in the embedded data.
        /// </summary>
        public int chatpter; // 章節編號
        public int number; // 關卡編號
        public string title; // 關卡名稱
    }

    // 故事資料控制器
    public class StoryDataController {

        /// <summary>
        /// Relative path that both LoadDataFromFile and SaveData pass to FileController.
        /// </summary>
        public static string staticDataFilePath = "Data/Story/data.json"; // 記錄所有章節資料

        /// <summary>
        /// Static, and replaced wholesale by each load. The getters read it without a null check.
        /// </summary>
        private static StoryData data;

        // 創建靜態實體，進行Singleton設計模式
        private static StoryDataController instance;

        public StoryDataController() {
            // 預設建構子
        }

        // 使用Singleton設計模式取得實體
        public static StoryDataController GetInstance() {
            if (instance == null) {
                instance = new StoryDataController();

                // 從設定中讀取章節資料
                instance.LoadDataFromConfig();
            }
            return instance;
        }

        // 從靜態資料中讀取，載入章節資料
        public void LoadDataFromFile() {
            // 從檔案中讀取Json字串
            string jsonString = FileController.GetInstance().LoadJsonFromPersistentData(StoryDataController.staticDataFilePath);

            // 使用Json序列化，轉換成資料格式
            data = JsonUtility.FromJson<StoryData>(jsonString);
        }

        /// <summary>
        /// Seven stage titles in one chapter, in array order. The title getters index by position,
        /// so the number and chatpter fields are not used for lookup.
        /// </summary>
        public void LoadDataFromConfig() {
            string jsonString = @"

{
  ""allChapters"": [
    {
      ""number"": 0,
      ""title"": ""序章-貢丸訓練營"",
      ""allStages"": [
        {
          ""chatpter"": 0,
          ""number"": 0,
          ""title"": ""貢丸召喚""
        },
        {
          ""chatpter"": 0,
          ""number"": 1,
          ""title"": ""貢丸移動""
        },
        {
          ""chatpter"": 0,
          ""number"": 2,
          ""title"": ""貢丸攻擊""
        },
        {
          ""chatpter"": 0,
          ""number"": 3,
          ""title"": ""攻擊強迫""
        },
        {
          ""chatpter"": 0,
          ""number"": 4,
          ""title"": ""貢丸達陣""
        },
        {
          ""chatpter"": 0,
          ""number"": 5,
          ""title"": ""王不見王""
        },
        {
          ""chatpter"": 0,
          ""number"": 6,
          ""title"": ""PvP對戰模擬""
        }
      ]
    }
  ]
}
        ";

            // 使用Json序列化，轉換成資料格式
            data = JsonUtility.FromJson<StoryData>(jsonString);
        }
        
        // 將資料寫入靜態檔案中
        public void SaveData() {
            // 將資料轉換成Json格式
            string saveJsonString = JsonUtility.ToJson(data);

            // Writes, encrypted, the persistent-data file that LoadDataFromFile reads; any
            // existing file is overwritten.
            FileController.GetInstance().WriteJsonToPersistentDataByThread(StoryDataController.staticDataFilePath, saveJsonString);
        }

        // 取得所有章節 - 最大值
        public int GetMaxChapter() {
            return data.allChapters.Length;
        }

        // 取得章節內關卡 - 最大值
        public int GetMaxStage(int chapter) {
            // A chapter out of range counts as having no stages.
            if (chapter < 0 || chapter >= data.allChapters.Length) {
                return 0;
            }

            return data.allChapters[chapter].allStages.Length;
        }

        // 取得章節名稱
        public string GetChapterTitle(int chapter) {
            // 特殊處理：AI玩家
            if (chapter == Config.aiChallengeChapterCode) {
                // Only the chapter code is compared here, so any stage under the AI chapter code
                // gets this title. GetStageTitle, by contrast, requires both codes.
                return "AI挑戰";
            }

            if (chapter < 0 || chapter >= data.allChapters.Length) {
                return string.Empty;
            }

            return data.allChapters[chapter].title;
        }

        // 取得關卡名稱
        public string GetStageTitle(int chapter, int stage) {
            // 特殊處理：AI玩家
            if (chapter == Config.aiChallengeChapterCode &&
                stage == Config.aiChallengeStageCode) {
                return "隨機貢丸模式";
            }

            if (chapter < 0 || chapter >= data.allChapters.Length) {
                return string.Empty;
            }

            // The chapter is checked first, so allStages is read only for a chapter that exists.
            if (stage < 0 || stage >= data.allChapters[chapter].allStages.Length) {
                return string.Empty;
            }

            return data.allChapters[chapter].allStages[stage].title;
        }

        // 取得關卡代號
        public string GetStageCode(int chapter, int stage) {
            // No validation is done: chapter 0 and stage 3 give "0-3", and any pair is formatted
            // the same way.
            return chapter.ToString() + "-" + stage.ToString();
        }
    }
}
