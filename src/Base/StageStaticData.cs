/*
 * Holds the settings for every stage of the opening chapter as one JSON text, compiled in as a
 * constant. The text has one chapter with seven stages numbered 0 to 6. Each stage bundles which
 * actions the player and computer may take, win and lose codes, target cells, the story lines
 * shown at the start and end, a tip panel, and the starting pieces for the player and the enemy.
 * Nothing here parses the text, so a reader must turn it into objects before use.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// The class holds only a constant, so it has no state to reset between stages. Every stage
    /// sets goldReward to 100 and playerCanPunch to false. Stage 6 is the only stage where
    /// simulatePvPSetting.enable and computerCanMove are true and autoShowTip is false.
    /// </summary>
    public static class StageStaticData
    {
        /// <summary>
        /// In a verbatim string each doubled quote becomes one quote character. The leading and
        /// trailing line breaks and spaces are part of the string but lie outside the JSON value. A
        /// reader that binds by name needs members spelled exactly as these keys, isKonckOut
        /// included. If victoryMode and loseMode are read as VictoryMode and LoseMode, stage 1's 4
        /// is ElfToTarget, the only stage with a non-empty targetPosition (five cells at y 4), and
        /// stage 6's loseMode 1 is KingDead. Cells span x 0 to 4 and y 0 to 6. deckIndex is -1 only
        /// on the two typeId 0 pieces of stage 6.
        /// </summary>
        public const string data = @"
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
    }
}
