using Common.Datacache;
using Common.Network;
using UnityEngine.Networking;

namespace Base
{
    /// <summary>
    /// The UNet player object that MyNetworkManager drives. It is kept out of the namespaces that
    /// MatchController imports so that it does not hide Photon.Realtime.Player there. The CallRpc*
    /// and CallCmd* senders are the ones UNet's weaver writes; each one sets its values on this object.
    /// </summary>
    public class Player : NetworkBehaviour
    {
        public UserData user;
        public PlayerElfData[] elves;
        public int xCode;
        public bool isInitFinish;
        public bool isBattleDataRecord;
        public bool isBattlePreloadFinish;
        public bool launchOpOver;
        public bool isGameOver;
        public LastLocalOperation op;

        public void CallRpcInitPlayer(UserData userData, int code)
        {
            user = userData;
            xCode = code;
        }

        public void CallCmdInitPlayer(UserData userData, int code)
        {
            CallRpcInitPlayer(userData, code);
        }

        public void CallRpcInitPlayElf(PlayerElfData elf01, PlayerElfData elf02, PlayerElfData elf03, PlayerElfData elf04)
        {
            elves = new PlayerElfData[] { elf01, elf02, elf03, elf04 };
        }

        public void CallCmdInitPlayElf(PlayerElfData elf01, PlayerElfData elf02, PlayerElfData elf03, PlayerElfData elf04)
        {
            CallRpcInitPlayElf(elf01, elf02, elf03, elf04);
        }

        public void CallRpcInitPlayFinish()
        {
            isInitFinish = true;
        }

        public void CallCmdInitPlayFinish()
        {
            CallRpcInitPlayFinish();
        }

        /// <summary>
        /// An actionId of -1 is the reset, which leaves no operation to launch.
        /// </summary>
        public void CallRpcOperation(int elfIndex, int actionId, int x, int y)
        {
            op = new LastLocalOperation { elfIndex = elfIndex, actionId = actionId, moveX = x, moveY = y, isFinished = actionId != -1 };
        }

        public void CallCmdOperation(int elfIndex, int actionId, int x, int y)
        {
            CallRpcOperation(elfIndex, actionId, x, y);
        }

        public void CallRpcRecordBattleDataOver()
        {
            isBattleDataRecord = true;
        }

        public void CallCmdRecordBattleDataOver()
        {
            CallRpcRecordBattleDataOver();
        }
    }
}
