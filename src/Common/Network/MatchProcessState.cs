using UnityEngine;
namespace Common.Network
{
    /// <summary>
    /// Match flow steps. They are mostly ordered from matchmaking to GameOver. Each Local/Both pair
    /// waits first for this client and then for the opponent before moving on.
    /// </summary>
    public enum MatchProcessState
    {
        None,
        StartFindMatch,
        WaitOpponentJoinRoom,
        OpponentMatched,
        WaitLocalNetworkObjectCreated,
        WaitBothNetworkObjectCreated,
        WaitLocalBattleDataSetting,
        WaitBothBattleDataSetting,
        WaitLocalBattlePreload,
        WaitBothBattlePreload,
        BattleStart,
        LocalRoundBegin,
        WaitOpponentSendOperation, // To use local operation data to simulate first
        WaitOpponentLaunchOperationFinished, // Use opponent operation data to launch operation and calculate updated result
        GameOver,
        BattlePreloadFinished = BattleStart, // both sides have preloaded once the battle starts
    }
}
