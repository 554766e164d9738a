/*
 * Holds one shared table of chapters and stages, filled by Unity's JsonUtility into
 * AllChapterData, and answers lookups by chapter and stage index. GetInstance creates the single
 * instance and fills the table from the JSON embedded in LoadDataFromConfig. LoadDataFromFile can
 * later replace that table with the persistent-data file, and SaveData writes the current table
 * back to that file. Every lookup first tests for the pair Config.aiChallengeChapterCode and
 * Config.aiChallengeStageCode, which is served by a StageData built in code instead of from the
 * table. Other pairs are range-checked, so an out-of-range request gets 0, an empty string, null
 * or a fallback value instead of an index exception.
 */
using UnityEngine;

using Common.FileIO;
using Common.Datacache;
using Base;

namespace Common.Stage {
    // 關卡控制器
    public class StageDataController {
        /// <summary>
        /// Relative path, combined with a base folder by the callers. LoadDataFromFile and SaveData
        /// both go through FileController's persistent-data folder.
        /// </summary>
        private static string staticDataFilePath = "Data/Stage/data.json"; // 記錄所有關卡資料

        /// <summary>
        /// Static, so every instance shares it, including one made with the public constructor.
        /// Each load method replaces it wholesale. Every getter reads it without a null check, so a
        /// load method must have run before any lookup.
        /// </summary>
        private static AllChapterData data;

        /// <summary>
        /// Built lazily by GetAIStageData and reused after that. Through GetInstance there is one
        /// such object, so any change a caller makes to it persists for later calls.
        /// </summary>
        private StageData aiStageData; // AI對戰關卡

        // 創建靜態實體，進行Singleton設計模式
        private static StageDataController instance;

        /// <summary>
        /// An instance made here loads nothing itself and depends on the static data having been
        /// filled through another path.
        /// </summary>
        public StageDataController() {
            // 預設建構子
        }

        // 使用Singleton設計模式取得實體
        public static StageDataController GetInstance() {
            // Only the first call builds the instance and loads the embedded configuration. Later
            // calls return the same object without reloading, so data loaded afterwards by
            // LoadDataFromFile stays in place.
            if (instance == null) {
                instance = new StageDataController();

                // 從設定中讀取關卡資料
                instance.LoadDataFromConfig();
            }
            return instance;
        }


        // 從靜態資料中讀取，載入關卡資料
        public void LoadDataFromFile() {
            // 從檔案中讀取Json字串
            string jsonString = FileController.GetInstance().LoadJsonFromPersistentData(staticDataFilePath);

            // 使用Json序列化，轉換成資料格式
            data = JsonUtility.FromJson<AllChapterData>(jsonString);
        }

        /// <summary>
        /// Replaces the static table with the JSON below, so stage data is available without any
        /// file on disk. Calling it again discards whatever LoadDataFromFile loaded. JsonUtility
        /// fills only fields whose names match the JSON keys, so a key renamed on one side and not
        /// the other leaves that field at its default.
        /// </summary>
        public void LoadDataFromConfig() {
            // One chapter with seven stages in array positions 0 to 6. The lookups in this class
            // index allStageData by position, not by the stage field inside each entry. Inside
            // this verbatim string each doubled quote stands for one JSON quote. Enum-typed keys
            // such as victoryMode, loseMode and aiLevel are written as integers, and positions are
            // x/y grid cells.
            string jsonString = @"
{
  ""allChapterData"": [
    {
      ""allStageData"": [
        {
          ""stage"": 0,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": false,
          ""playerCanMove"": true,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 5,
          ""loseMode"": 0,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到貢丸的召喚教學。"",
              ""戰鬥一開始，你的貢丸會待在下方的藍色休息區。"",
              ""對手的貢丸則待在上方的紅色休息區。"",
              ""中間的格子區塊是雙方的戰鬥場地。"",
              ""現在你需要將休息區內的貢丸召喚到場上。"",
              ""點擊休息區內的貢丸，場上格子會出現綠色圈圈。"",
              ""再點擊任一綠色圈圈的格子，貢丸就會召喚至場上。"",
              ""請試著召喚一隻貢丸吧。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！你已經學會召喚貢丸了！""
            ]
          },
          ""tipData"": {
            ""title"": ""召喚說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊下方的貢丸"",
              ""2.點選綠色圈圈格子"",
              ""3.再次點選格子"",
              ""4.召喚貢丸成功""
            ],
            ""hintTitle"": """",
            ""hintText"": []
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 0
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 3,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 0
              },
              ""buff"": []
            }
          ]
        },
        {
          ""stage"": 1,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": false,
          ""playerCanMove"": true,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 4,
          ""loseMode"": 0,
          ""targetPosition"": [
            {
              ""x"": 0,
              ""y"": 4
            },
            {
              ""x"": 1,
              ""y"": 4
            },
            {
              ""x"": 2,
              ""y"": 4
            },
            {
              ""x"": 3,
              ""y"": 4
            },
            {
              ""x"": 4,
              ""y"": 4
            }
          ],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到貢丸的移動教學。"",
              ""每個貢丸只能往前走，不能後退與水平移動。"",
              ""選擇場上的貢丸後，會以藍色圈圈呈現他的可移動區域。"",
              ""接著點選含有藍色圈圈的格子，即可移動貢丸。"",
              ""現在請試著移動貢丸到指定地點。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！你已經學會貢丸的移動方式了！""
            ]
          },
          ""tipData"": {
            ""title"": ""移動說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊場上的貢丸"",
              ""2.點擊藍色圈圈格子"",
              ""3.再次點選格子進行移動"",
              ""4.繼續移動到指定地點""
            ],
            ""hintTitle"": """",
            ""hintText"": []
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 1
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": []
        },
        {
          ""stage"": 2,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": true,
          ""playerCanMove"": false,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 0,
          ""loseMode"": 0,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到貢丸的攻擊教學。"",
              ""貢丸的左下數值為攻擊力，右下為生命值。"",
              ""每個貢丸都是用跳到敵人後方格子的方式進行攻擊。"",
              ""若敵人後方沒有格子或後方格子有其他貢丸，將無法進行攻擊。"",
              ""被攻擊後的敵人如果存活，會返回休息區。"",
              ""選擇你的貢丸，場上會以紅色圈圈呈現他的攻擊範圍。"",
              ""接著點選紅色圈圈的格子就可以對敵人進行攻擊。"",
              ""現在請試著攻擊場上的敵人吧。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！現在你已經學會貢丸的攻擊方式了！""
            ]
          },
          ""tipData"": {
            ""title"": ""攻擊說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊場上的貢丸"",
              ""2.點擊紅色圈圈格子"",
              ""3.再次點擊格子"",
              ""4.貢丸攻擊成功""
            ],
            ""hintTitle"": ""<詳細說明>"",
            ""hintText"": [
              ""# 貢丸跳到敵人後方格子進行攻擊。"",
              ""# 敵人後方沒有格子，則無法攻擊。"",
              ""# 敵人後方格子有貢丸，也無法攻擊。"",
              ""# 被攻擊的敵人若存活，會返回休息區。""
            ]
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 2
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 3,
              ""name"": ""Edward"",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 3,
                ""y"": 3
              },
              ""buff"": []
            }
          ]
        },
        {
          ""stage"": 3,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": true,
          ""playerCanMove"": false,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 0,
          ""loseMode"": 0,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到攻擊強迫的教學。"",
              ""當你的貢丸可以攻擊敵人時，該貢丸就必須進行攻擊。"",
              ""同時你不能操作其他場上的貢丸，也不能召喚休息區的貢丸。"",
              ""系統會將可操作的貢丸呈現亮色並發出綠光，不可操作的貢丸顏色則呈現暗淡。"",
              ""現在請試著點選可操作的貢丸並進行攻擊。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！現在你已經學會攻擊強迫的規則了！""
            ]
          },
          ""tipData"": {
            ""title"": ""攻擊強迫-規則說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊場上的發亮貢丸"",
              ""2.點擊紅色圈圈格子"",
              ""3.再次點擊格子"",
              ""4.貢丸攻擊成功""
            ],
            ""hintTitle"": ""<詳細說明>"",
            ""hintText"": [
              ""# 貢丸可以攻擊時，就一定要進行攻擊。  "",
              ""# 貢丸可以攻擊時，你不能操作其他貢丸。"",
              ""# 可操作的貢丸呈現亮色，並發出綠光。""
            ]
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 2
              },
              ""buff"": []
            },
            {
              ""index"": 1,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 0
              },
              ""buff"": []
            },
            {
              ""index"": 2,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 1,
                ""y"": 0
              },
              ""buff"": []
            },
            {
              ""index"": 3,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 0
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 3,
              ""name"": ""Edward"",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 3,
                ""y"": 3
              },
              ""buff"": []
            }
          ]
        },
        {
          ""stage"": 4,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": false,
          ""playerCanMove"": true,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 2,
          ""loseMode"": 0,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到貢丸的達陣教學。"",
              ""當你的貢丸移動到底線時，稱為達陣。"",
              ""貢丸達陣後，會回到休息區並隨機對一名場上的敵人造成2點傷害。"",
              ""現在請試著將你的貢丸移動到底線來進行達陣。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！你已經學會達陣了！""
            ]
          },
          ""tipData"": {
            ""title"": ""達陣說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊貢丸進行移動"",
              ""2.往前移動到底線(最上方格子) ""
            ],
            ""hintTitle"": ""<詳細說明>"",
            ""hintText"": [
              ""# 達陣的貢丸會回到休息區"",
              ""# 達陣後隨機對一名敵人造成2點傷害""
            ]
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 4
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 3,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 6
              },
              ""buff"": []
            }
          ]
        },
        {
          ""stage"": 5,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": false,
          ""playerCanPunch"": false,
          ""playerCanJump"": true,
          ""playerCanMove"": true,
          ""autoShowTip"": true,
          ""simulatePvPSetting"": {
            ""enable"": false,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 3,
          ""loseMode"": 0,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到王不見王的規則教學。 "",
              ""每場戰鬥開始你都會有一個國王在場上。"",
              ""若是你的國王陣亡，則戰鬥失敗，請保護好你的國王。 "",
              ""當你的國王攻擊敵方國王時，將會直接擊倒敵方國王，"",
              ""當你的國王達陣，也會直接擊倒敵方國王"",
              ""現在請擊倒場上的兩位敵方國王吧！""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！你已經學會王不見王的規則了！ ""
            ]
          },
          ""tipData"": {
            ""title"": ""王不見王規則說明"",
            ""opTitle"": ""<操作流程>"",
            ""opText"": [
              ""1.點擊國王進行攻擊"",
              ""2.將國王往前移動到底線達陣""
            ],
            ""hintTitle"": ""<其他說明>"",
            ""hintText"": [
              ""# 國王攻擊敵方國王將直接擊殺敵方國王"",
              ""# 國王達陣後也將擊殺敵方國王"",
              ""# 當你的國王陣亡，則遊戲結束""
            ]
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 0,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 4,
                ""y"": 2
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 0,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 3,
                ""y"": 3
              },
              ""buff"": []
            },
            {
              ""index"": 1,
              ""typeId"": 0,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 6
              },
              ""buff"": []
            }
          ]
        },
        {
          ""stage"": 6,
          ""chapter"": 0,
          ""goldReward"": 100,
          ""playerUseSpecificElf"": true,
          ""computerCanMove"": true,
          ""playerCanPunch"": false,
          ""playerCanJump"": true,
          ""playerCanMove"": true,
          ""autoShowTip"": false,
          ""simulatePvPSetting"": {
            ""enable"": true,
            ""aiLevel"": 0,
            ""playerRandomElf"": false,
            ""computerRandomElf"": false
          },
          ""victoryMode"": 1,
          ""loseMode"": 1,
          ""targetPosition"": [],
          ""startStoryData"": {
            ""text"": [
              ""歡迎來到模擬PvP對戰的關卡，這場戰鬥你將和系統進行對戰。"",
              ""在戰鬥前，你和對手會各配置3隻出戰的貢丸。"",
              ""開戰後你可以使用對方的貢丸，對方也可以使用你的貢丸。 "",
              ""因此，雙方會各自有6隻貢丸 (自己的3隻 + 對手的3隻) "",
              ""但由於這是練習對戰，電腦將只出戰3隻貢丸。"",
              ""雙方各自有一個國王在場上，當某一方的國王陣亡時，則遊戲結束。"",
              ""戰鬥方式採回合制戰鬥，每回合有30秒的操作時間，若是超過30秒沒有操作，則視同棄權。"",
              ""當你的回合開始，你可以對一隻貢丸進行操作，操作完畢後就輪到對手的回合。"",
              ""現在請試著擊倒敵隊的國王，來贏下這場勝利。""
            ]
          },
          ""endStoryData"": {
            ""text"": [
              ""恭喜！你已經了解PvP作戰了！""
            ]
          },
          ""tipData"": {
            ""title"": ""PvP說明"",
            ""opTitle"": ""<關卡目標>"",
            ""opText"": [
              ""1. 擊倒敵方國王，贏得勝利。""
            ],
            ""hintTitle"": ""<詳細說明>"",
            ""hintText"": [
              ""# 戰鬥採回合制對戰。"",
              ""# 每回合有30秒的操作時間。"",
              ""# 超過30秒沒有操作，則視同棄權(戰敗)。"",
              ""# 有6隻貢丸+1個國王可以戰鬥。"",
              ""# 6隻貢丸=自己的3隻+對手的3隻。 ""
            ]
          },
          ""playerStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 1,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 2,
                ""y"": 1
              },
              ""buff"": []
            },
            {
              ""index"": 1,
              ""typeId"": 5,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 1,
              ""position"": {
                ""x"": 0,
                ""y"": 4
              },
              ""buff"": []
            },
            {
              ""index"": 2,
              ""typeId"": 17,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 2,
              ""position"": {
                ""x"": 0,
                ""y"": 4
              },
              ""buff"": []
            },
            {
              ""index"": 3,
              ""typeId"": 0,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": -1,
              ""position"": {
                ""x"": 2,
                ""y"": 0
              },
              ""buff"": []
            }
          ],
          ""enemyStageElfData"": [
            {
              ""index"": 0,
              ""typeId"": 3,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 0,
              ""position"": {
                ""x"": 0,
                ""y"": 4
              },
              ""buff"": []
            },
            {
              ""index"": 1,
              ""typeId"": 7,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 1,
              ""position"": {
                ""x"": 1,
                ""y"": 4
              },
              ""buff"": []
            },
            {
              ""index"": 2,
              ""typeId"": 12,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": true,
              ""deckIndex"": 2,
              ""position"": {
                ""x"": 0,
                ""y"": 3
              },
              ""buff"": []
            },
            {
              ""index"": 3,
              ""typeId"": 0,
              ""name"": """",
              ""hpLoss"": 0,
              ""isKonckOut"": false,
              ""deckIndex"": -1,
              ""position"": {
                ""x"": 2,
                ""y"": 6
              },
              ""buff"": []
            }
          ]
        }
      ]
    }
  ]
}
        ";

            // 使用Json序列化，轉換成資料格式
            data = JsonUtility.FromJson<AllChapterData>(jsonString);
        }
        

        // 將資料寫入靜態檔案中
        public void SaveData() {
            // 將資料轉換成Json格式
            string saveJsonString = JsonUtility.ToJson(data);

            // Writes, encrypted, the persistent-data file that LoadDataFromFile reads; any
            // existing file is overwritten.
            FileController.GetInstance().WriteJsonToPersistentDataByThread(staticDataFilePath, saveJsonString);
        }

        // 取得章節數量
        public int GetChapterLength() {
            // With the embedded configuration this returns 1.
            return data.allChapterData.Length;
        }

        // 取得關卡數量
        public int GetStageLength(int chapterIndex) {
            // 檢查章節是否有效
            if (chapterIndex < 0 || chapterIndex >= GetChapterLength()) {
                // An invalid chapter counts as having no stages, so callers can reject it with a
                // plain stageIndex >= length test. With the embedded table, GetStageLength(0) is 7
                // and GetStageLength(1) is 0, so every stage of chapter 1 is rejected.
                return 0;
            }

            // 回傳章節內容
            return data.allChapterData[chapterIndex].allStageData.Length;
        }

        /// <summary>
        /// Returns how many opening story lines a stage has, or 0 for the AI challenge pair and for
        /// invalid indices. A loop from 0 up to this count therefore fits GetStartTalkContent. With
        /// the embedded table, (0, 0) gives 8 and (0, 1) gives 5.
        /// </summary>
        public int GetStartTalkContentLength(int chapterIndex, int stageIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // This test must come before CheckIndex, because CheckIndex accepts the AI pair
                // even though the table has no entry to index for it.
                return 0;
            }


            // 檢查章節與關卡是否有效
            if (CheckIndex(chapterIndex, stageIndex)) {
                return data.allChapterData[chapterIndex].allStageData[stageIndex].startStoryData.text.Length;
            }

            // Reached for any pair that CheckIndex rejects, such as (0, 7) or (-1, 0).
            return 0;
        }

        /// <summary>
        /// Same rules as GetStartTalkContentLength, but it counts endStoryData lines. Every
        /// embedded stage has exactly one closing line, so each valid stage returns 1.
        /// </summary>
        public int GetEndTalkContentLength(int chapterIndex, int stageIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                return 0;
            }

            // 檢查章節與關卡是否有效
            if (CheckIndex(chapterIndex, stageIndex)) {
                return data.allChapterData[chapterIndex].allStageData[stageIndex].endStoryData.text.Length;
            }

            return 0;
        }

        // 取得開始前的故事說明 - 指定章節、關卡、故事文字INDEX
        public string GetStartTalkContent(int chapterIndex, int stageIndex, int contentIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // The AI challenge has no story text, so it gets an empty line before any table
                // access.
                return string.Empty;
            }

            // 檢查索引是否小於0
            if (chapterIndex < 0 || stageIndex < 0 || contentIndex < 0) {
                // Negative indices are rejected here, before they could reach an array.
                return string.Empty;
            }

            // 檢查關卡是否有效
            if (stageIndex < 0 || stageIndex >= GetStageLength(chapterIndex)) {
                // GetStageLength returns 0 for a chapter out of range, so this also rejects such
                // chapters. For example, (1, 0, 0) stops here.
                return string.Empty;
            }

            // 檢查故事內容是否有效
            if (contentIndex >= GetStartTalkContentLength(chapterIndex, stageIndex)) {
                // The length getter supplies the upper bound. For (0, 0, n) the length is 8, so n
                // from 0 to 7 returns text and n = 8 returns an empty string.
                return string.Empty;
            }

            // 複製 - 確保回傳的內容與原始資料沒有關連性
            return (string)data.allChapterData[chapterIndex].allStageData[stageIndex].startStoryData.text[contentIndex].Clone();
        }

        // 取得結束後的故事說明
        public string GetEndTalkContent(int chapterIndex, int stageIndex, int contentIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // Same handling as in GetStartTalkContent: the AI pair has no closing story.
                return string.Empty;
            }

            // 檢查索引是否小於0
            if (chapterIndex < 0 || stageIndex < 0 || contentIndex < 0) {
                // Negative indices never reach the array access below.
                return string.Empty;
            }

            // 檢查關卡是否有效
            if (stageIndex >= GetStageLength(chapterIndex)) {
                // No separate chapter check is needed, because GetStageLength yields 0 for a
                // chapter out of range, and every stageIndex then fails this test.
                return string.Empty;
            }

            // 檢查故事內容是否有效
            if (contentIndex >= GetEndTalkContentLength(chapterIndex, stageIndex)) {
                // Each embedded stage has one closing line, so only contentIndex 0 returns text.
                // Strings are immutable, so the caller cannot change the stored line through the
                // result either way.
                return string.Empty;
            }

            // 複製 - 確保回傳的內容與原始資料沒有關連性
            return (string)data.allChapterData[chapterIndex].allStageData[stageIndex].endStoryData.text[contentIndex].Clone();
        }

        // 取得關卡資料
        public StageData GetStageData(int chapterIndex, int stageIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // The AI pair is served by the object GetAIStageData builds, so callers get a full
                // StageData even though the table has no such entry.
                return GetAIStageData();
            }

            // 檢查章節與關卡是否有效
            if (!CheckIndex(chapterIndex, stageIndex)) {
                // Null marks an invalid pair, so callers must test for it before reading fields.
                return null;
            }

            // Returns the stored object itself, not a copy. Changes a caller makes therefore alter
            // the shared table and are written out by a later SaveData.
            return data.allChapterData[chapterIndex].allStageData[stageIndex];
        }

        /// <summary>
        /// Builds the settings for the random-elf match against the computer on the first call and
        /// caches them in aiStageData. Because of the early return, the values below are applied
        /// only once, and later changes to the returned object remain.
        /// </summary>
        public StageData GetAIStageData() {
            // 如果已建立過，直接重複回傳
            if (aiStageData != null) {
                return aiStageData;
            }

            // chapter and stage are set to the AI codes, so code that reads them back gets the
            // same pair the lookups test for.
            aiStageData = new StageData();
            aiStageData.chapter = Config.aiChallengeChapterCode;
            aiStageData.stage = Config.aiChallengeStageCode;
            // No gold reward, unlike the 100 given by each embedded stage.
            aiStageData.goldReward = 0;
            aiStageData.playerUseSpecificElf = true;
            // The computer may move, as in embedded stage 6. Stages 0 to 5 keep it still.
            aiStageData.computerCanMove = true;
            aiStageData.playerCanPunch = false;
            aiStageData.playerCanJump = true;
            aiStageData.playerCanMove = true;
            // Tips are not shown automatically, and the tip texts below are empty anyway.
            aiStageData.autoShowTip = false;

            // 特別處理的變數
            aiStageData.simulatePvPSetting = new SimulatePvPData();
            // Both sides get random elves and the simulated PvP mode is on. In every embedded
            // stage both random flags are false.
            aiStageData.simulatePvPSetting.aiLevel = AILevel.Normal;
            aiStageData.simulatePvPSetting.computerRandomElf = true;
            aiStageData.simulatePvPSetting.playerRandomElf = true;
            aiStageData.simulatePvPSetting.enable = true;

            // Matches what GetVictoryMode returns for the AI pair, so both paths report KillKing.
            aiStageData.victoryMode = VictoryMode.KillKing;
            aiStageData.loseMode = LoseMode.KingDead;
            // An empty array rather than null, so reading its Length gives 0.
            aiStageData.targetPosition = new PositionData[0];

            // 設置空的故事
            aiStageData.startStoryData = new StageStoryData();
            // Empty story arrays match the story getters, which return 0 lines and empty text for
            // the AI pair without reading these fields.
            aiStageData.startStoryData.text = new string[0];
            aiStageData.endStoryData = new StageStoryData();
            aiStageData.endStoryData.text = new string[0];

            // 設置空的Tips
            aiStageData.tipData = new TipsData();
            // Tip title strings are empty, and tip line arrays have length 0.
            aiStageData.tipData.title = string.Empty;
            aiStageData.tipData.opTitle = string.Empty;
            aiStageData.tipData.opText = new string[0];
            aiStageData.tipData.hintTitle = string.Empty;
            aiStageData.tipData.hintText = new string[0];

            // 設置空的貢丸
            aiStageData.playerStageElfData = new BattleElfData[Config.BattleElfNumberIncludeKing];
            aiStageData.enemyStageElfData = new BattleElfData[Config.BattleElfNumberIncludeKing];

            return aiStageData;
        }

        // 取得關卡勝利模式
        public VictoryMode GetVictoryMode(int chapterIndex, int stageIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // The AI pair always plays to kill the king, as set in GetAIStageData.
                return VictoryMode.KillKing;
            }

            // 檢查章節與關卡是否有效
            if (!CheckIndex(chapterIndex, stageIndex)) {
                // An invalid pair falls back to KillAll instead of failing, so this result alone
                // does not show whether the indices were valid.
                return VictoryMode.KillAll;
            }

            return data.allChapterData[chapterIndex].allStageData[stageIndex].victoryMode;
        }

        // 檢查章節與關卡是否有效
        public bool CheckIndex(int chapterIndex, int stageIndex) {
            // 特殊處理：AI玩家
            if (chapterIndex == Config.aiChallengeChapterCode &&
                stageIndex == Config.aiChallengeStageCode) {
                // The AI pair counts as valid although the table has no entry for it. Code that
                // indexes data after CheckIndex must therefore handle that pair first, as the
                // getters above do.
                return true;
            }

            // 檢查小於0
            if (chapterIndex < 0 || stageIndex < 0) {
                // Negative indices fail before any Length is read.
                return false;
            }

            // 檢查陣列範圍是否有效
            if (chapterIndex >= GetChapterLength()) {
                // A chapter past the end fails here. With the embedded table that is any chapter
                // from 1 up.
                return false;
            }

            // 檢查陣列範圍是否有效
            if (stageIndex >= GetStageLength(chapterIndex)) {
                // With the embedded table, (0, 6) passes and (0, 7) fails here, because chapter 0
                // has 7 stages.
                return false;
            }

            return true;
        }
    }
}
