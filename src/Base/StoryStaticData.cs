/*
 * Holds, as a constant JSON text, the title of chapter 0 and the titles of its stages. Those
 * stages are numbered 0 to 6, the same numbers as the stage values in StageStaticData.data.
 */
using UnityEngine;

namespace Base
{
    public static class StoryStaticData
    {
        /// <summary>
        /// Each stage repeats its chapter number under the key chatpter, so a reader that binds by
        /// name must use that spelling.
        /// </summary>
        public const string data = @"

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
    }
}
