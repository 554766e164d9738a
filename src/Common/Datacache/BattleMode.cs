/*
 * Four battle kinds; PvE has value 0 and is the default.
 */
using UnityEngine;

namespace Common.Datacache
{
    public enum BattleMode
    {
        PvE,
        PvP,
        FriendPvP,
        FakePvP,
    }
}
