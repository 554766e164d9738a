/*
 * Serializable victory and loss conditions. VictoryMode runs from KillAll at 0 to ElfReturn at 5,
 * while LoseMode sets None to 0 and KingDead to 1.
 */
using System;
using UnityEngine;

namespace Common.Stage
{
    [Serializable]
    public enum VictoryMode 
    {
        KillAll,        // 擊倒所有敵人
        KillKing,       // 敵方國王死亡
        TouchDown,
        KingTouchDown,
        ElfToTarget,    // 我方貢丸抵達指定地點
        ElfReturn,      // 我方貢丸回城
    }

    [Serializable]
    public enum LoseMode
    {
        None = 0,       // 不失敗模式
        KingDead = 1,   // 國王死亡時判定失敗
    }
}
