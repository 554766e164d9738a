/*
 * Lists the PvP information states: waiting for a side to connect or act, a side disconnecting,
 * abstaining or surrendering, and data errors.
 */
using UnityEngine;

namespace ChessBattleScene.PvPInfoMenu
{
    public enum PvPInfoMode
    {
        WaitRedTeamConnect,             //戰鬥開始前，等待紅方連線中
        WaitRedTeamOperation,           //戰鬥開始前，等待紅方操作中
        RedTeamDisconnectInInit,        //戰鬥開始前，紅方超時放棄對戰(紅方無信號)
        RedTeamDisconnectInBattle,      //戰鬥過程中，紅方超時放棄對戰(紅方無信號)
        RedTeamAbstain,                 //戰鬥過程中，紅方超時放棄對戰(紅方為定時操作)
        RedTeamSurrender,               //戰鬥過程中，紅方投降
        BlueTeamAbstain,                //戰鬥過程中，輪到藍隊操作時，Server未收到藍隊操作資訊
        WaitBlueTeamConnect,            //戰鬥開始前，等待藍方連線中(主動操作回合前)
        WaitBlueTeamConnectWitoutTime,  //戰鬥過程中，等待藍方連線中(不須主動操作的回合前)
        WaitBlueTeamOperation,          //戰鬥開始前，等待藍方操作中
        BlueTeamDisconnectInInit,       //戰鬥開始前，藍方超時放棄對戰(藍方無信號)
        BlueTeamDisconnectInBattle,     //戰鬥過程中，藍方超時放棄對戰(藍方無信號)
        BattleDataErrorForVictory,      //戰鬥辨敗判斷時，發生資料錯誤
        BattleDataErrorForCancel,       //戰鬥前連線階段，發生資料錯誤
        /// <summary>
        /// None is declared last, so its value is 14. The default value 0 is WaitRedTeamConnect.
        /// </summary>
        None,
    }
}
