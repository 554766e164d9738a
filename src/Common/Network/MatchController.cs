/*
 * Runs online PvP matchmaking and turn synchronisation over Photon PUN. Matching connects first,
 * then joins a random room in an SQL-filtered lobby, or creates one when none fits; friend play
 * instead joins or creates a room named after a player id. Once two players share a room,
 * BattlePvP spawns one networked observed object per client, and the two sides exchange user data,
 * elves, a seed, process states, moves and emojis through the MatchPlayer, MatchPlayerOperation
 * and MatchPlayerEmoji components on those objects. A self-restarting connection check sets
 * isLocalConnectionDelay, and the wait loops pause on it. Photon callbacks restart matching,
 * reconnect or detect surrender.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Security.Cryptography;

using UnityEngine.UI;

using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

using Common.Api;
using Common.Datacache;
using Common.Loading;
using Common.Level;

using ChessBattleScene;
using ChessBattleScene.BattleMenu;
using ChessBattleScene.PvPInfoMenu;

namespace Common.Network
{
    /// <summary>
    /// Holds the match phase, the coroutine handles and the connection flag shared by every method
    /// below. processState is compared with &lt; and &gt;=, so MatchProcessState must list its
    /// phases in the order a match goes through them.
    /// </summary>
    public class MatchController : MonoBehaviourPunCallbacks
	{
        /// <summary>
        /// Only the prefab's name is passed to PhotonNetwork.Instantiate, so Photon must be able to
        /// find this prefab by that name on both clients.
        /// </summary>
        public GameObject observedPrefab;

		/// <summary>
		/// Set as PhotonNetwork.GameVersion, stored as room property C0 and required by the lobby
		/// filters, so only clients with the same code are matched with each other.
		/// </summary>
		string gameVersion = Base.Config.GetPvPGameVersionCode();

		/// <summary>
		/// Rooms hold two players. A match counts as found only when PlayerCount equals this value,
		/// and the opponent lookups assume exactly one PhotonView that is not the local one.
		/// </summary>
		[SerializeField] private byte maxPlayersPerRoom = 2;

        /// <summary>
        /// Local match phase. SendProcessState also mirrors it into the local MatchPlayer, where
        /// the opponent reads it. Returning to None or GameOver makes OnDisconnected and the
        /// connection checks stand down.
        /// </summary>
        MatchProcessState processState = MatchProcessState.None;

        /// <summary>
        /// Handle of the current CheckWaitMatch link. Each link starts its successor and stores the
        /// new handle here, so StopCheckWaitMatch always stops the live link.
        /// </summary>
        public Coroutine checkWaitMatchCoroutine;

        public Coroutine checkOpponentEmojiCoroutine;
        /// <summary>
        /// Whole-second stamp, taken from the sender's clock, of the last opponent emoji shown. -1
        /// means none has been shown yet.
        /// </summary>
        int lastOpponentEmojiTime = -1;

        /// <summary>
        /// Copy of the last move sent. ResentOperation replays it after a connection delay. It is
        /// null once SendResetOperation has run or Init has cleared it.
        /// </summary>
        public LastLocalOperation lastLocalOperation;

        /// <summary>
        /// InstantiationId of this client's observed object. It stays -1 until InitPlayer runs;
        /// while it is -1, the lookups fall back to IsMine and IsOwnerActive.
        /// </summary>
        int localInstantiationId = -1;

        /// <summary>
        /// Raised by the connection checks and by WaitForReconnect, and cleared only when a
        /// connection check passes. While it is true, the wait loops stop counting toward their
        /// timeouts.
        /// </summary>
        bool isLocalConnectionDelay = false;

        /// <summary>
        /// Handle of the current CheckLocalConnection link. StartCheckNet refuses to start a second
        /// chain while it is non-null, so anything that stops coroutines must also set it back to
        /// null.
        /// </summary>
        public Coroutine checkNetCoroutine;

        /// <summary>
        /// Baseline of PhotonNetwork.ResentReliableCommands. The in-match check treats three or
        /// more resends since this baseline as a connection delay.
        /// </summary>
        public int currentResentCommandsTimes;

		void Awake()
        {
            // Keeps the Photon connection alive for up to 50 seconds while the app is in the
            // background; AutomaticallySyncScene makes clients follow the master client's scene
            // loads.
            PhotonNetwork.KeepAliveInBackground = 50f;
            PhotonNetwork.AutomaticallySyncScene = true;  
        }

        /// <summary>
        /// Drops sending and serialization to one update per second and allows more resends before
        /// Photon gives up on the connection.
        /// </summary>
        void LowerNetworkSetting()
        {
            PhotonNetwork.SendRate = 1;
            PhotonNetwork.SerializationRate = 1;
            PhotonNetwork.QuickResends = 1;
            PhotonNetwork.MaxResendsBeforeDisconnect = 10;
        }

        void NormalNetworkSetting()
        {
            // Three updates per second. Init and ResetProperty restore these values at the start
            // of every match attempt.
            PhotonNetwork.SendRate = 3;
            PhotonNetwork.SerializationRate = 3;
            PhotonNetwork.QuickResends = 3;
            PhotonNetwork.MaxResendsBeforeDisconnect = 7;
        }

		/// <summary>
		/// Full reset before a new session. The Stop* helpers run before StopAllCoroutines because
		/// they also null the stored handles. If only StopAllCoroutines ran, the handles would stay
		/// non-null and StartCheckNet and the other starters would refuse to start new chains.
		/// </summary>
		public void Init()
		{
            isLocalConnectionDelay = false;

            StopCheckNet();

            StopCheckWaitMatch();
            StopCheckOpponentEmoji();

            lastLocalOperation = null;
            lastOpponentEmojiTime = -1;
            localInstantiationId = -1;
            processState = MatchProcessState.None;

            // Taking the current counter as the baseline means resends from an earlier session do
            // not count as a delay in this one.
            currentResentCommandsTimes = PhotonNetwork.ResentReliableCommands;

            StopAllCoroutines();

           NormalNetworkSetting();
		}

        public static MatchController GetInstance()
        {
            // Scans the scene on every call and returns null when no controller exists, so callers
            // in per-frame loops pay for a full search each time.
            return MatchController.FindObjectOfType<MatchController>();
        }

        /// <summary>
        /// A lighter reset used at the start of each find attempt. Unlike Init, it leaves running
        /// coroutines, lastLocalOperation and isLocalConnectionDelay untouched.
        /// </summary>
        public void ResetProperty()
        {
            lastOpponentEmojiTime = -1;
            NormalNetworkSetting();
            localInstantiationId = -1;
            processState = MatchProcessState.None;
            currentResentCommandsTimes = PhotonNetwork.ResentReliableCommands;
        }
		
		public void Connect()
        {
            // Does nothing when already connected, so the connect loops can call it without
            // starting a second connection.
            if (!PhotonNetwork.IsConnected)
            {
                PhotonNetwork.ConnectUsingSettings();
                PhotonNetwork.GameVersion = this.gameVersion;
            }
        }

        /// <summary>
        /// Photon disconnects asynchronously. Setting None here makes OnDisconnected return early,
        /// as long as the state is still None when the callback arrives.
        /// </summary>
        public void Disconnect()
        {
            if (PhotonNetwork.IsConnected)
            {
                PhotonNetwork.Disconnect();
            }
            // Runs even when not connected, so CancelMatch always leaves the controller in the
            // idle state.
            processState = MatchProcessState.None;
        }

        /// <summary>
        /// Doubles each double quote so the value can sit inside a double-quoted literal of the
        /// lobby SQL filter; for example a"b becomes a""b. A null value is returned as null, and
        /// concatenation then adds nothing between the quotes.
        /// </summary>
        static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Asks Photon for a random open room in the casual or score lobby whose properties match a
        /// filter. When no room matches, Photon calls OnJoinRandomFailed, which creates a room for
        /// this player instead.
        /// </summary>
        public void AutoFindMatch()
        {
            if (!PhotonNetwork.IsConnected) {return;}

            string lobbyName = "MagicBallCasualLobby";

            // Every filter starts by requiring the same game version in C0, which CreateRoom fills
            // with gameVersion.
            string sql = "C0 = \"" + EscapeSqlValue(this.gameVersion) + "\"";

            if (ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
            {
                lobbyName = "MagicBallCasualLobby";
            }
            else
            {
                // Score mode also limits the room owner's Elo, stored as C1 by CreateRoom, to a
                // window of 60 either side of the player's own Elo, clamped to bounds derived from
                // the level data.
                lobbyName = "MagicBallScoreLobby";

                int userElo = DatacacheController.GetInstance().GetUserElo();
                int eloMaxFoundRange = userElo + 60;
                int eloMinFoundRange = userElo - 60;

                // Example: Elo 580, max level value 5, min level value 3 gives levelMax 600 and
                // levelMin 300. The window 520..640 is then clamped to 520..600.
                int levelMax = LevelDataController.GetInstance().GetMaxLevelIntValue() * 100 + 100;
                int levelMin = LevelDataController.GetInstance().GetMinLevelIntValue() * 100;

                if (eloMaxFoundRange > levelMax)
                {
                    eloMaxFoundRange = levelMax;
                }

                if (eloMinFoundRange < levelMin)
                {
                    eloMinFoundRange = levelMin;
                }

                // Produces text such as C0 = "v" AND C1 BETWEEN 520 AND 600, followed by the
                // self-exclusion clause added below.
                sql = sql + " AND C1 BETWEEN " + eloMinFoundRange + " AND " + eloMaxFoundRange;
            }

            string selfPvpId = DataController.GetInstance().GetSelfPvPID();
            // CreateRoom stores the creator's PvP id as C2, so this clause keeps the player from
            // joining a room they created earlier.
            sql = sql + " AND C2 != \"" + EscapeSqlValue(selfPvpId) + "\"";

            Debug.Log("AutoFindMatch");
            TypedLobby lobby = new TypedLobby(lobbyName, LobbyType.SqlLobby);

            // FillRoom mode makes Photon prefer rooms that already hold players.
            PhotonNetwork.JoinRandomRoom(null, maxPlayersPerRoom, MatchmakingMode.FillRoom, lobby, sql);
        }
        
        /// <summary>
        /// Tries to join the friend's room by name. CreateFriendRoom names a room after its
        /// creator's mid, so whichever friend arrives second joins the room the first one created.
        /// If the room does not exist yet, OnJoinRoomFailed creates this player's own friend room.
        /// </summary>
        public void AutoFindFriendMatch()
        {
            if (!PhotonNetwork.IsConnected) {return;}

            string lobbyName = "MagicBallFriendLobby";

            // 自己的米德
            string selfMid = DatacacheController.GetInstance().GetSelfMid();
            string friendMid = DatacacheController.GetInstance().GetFriendMid();
            // An empty mid is replaced with a fixed placeholder so the join has a non-empty room
            // name to look up.
            if (friendMid == string.Empty)
            {
                friendMid = "NoFoundFriend";
            }

            string sql = "C0 = \"" + this.gameVersion + "\"";

            string[] expectedUser = new string[]{friendMid};

            Debug.Log("AutoFindFriendMatch");

            TypedLobby lobby = new TypedLobby(lobbyName, LobbyType.SqlLobby);

            // The expected-users list reserves a slot in the joined room for the friend's user id.
            PhotonNetwork.JoinRoom(friendMid, expectedUser);
        }

        /// <summary>
        /// Creates a room for others to find through AutoFindMatch. In friend mode the work goes to
        /// CreateFriendRoom before the connection check.
        /// </summary>
        public void CreateRoom()
        {
            if (ChessBattleScene.DataController.GetInstance().IsFriendPvPMode())
            {
                CreateFriendRoom();
                return;
            }

            if (!PhotonNetwork.IsConnected) { return; }

            Debug.Log("CreateRoom");

            string lobbyName = "MagicBallCasualLobby";

            if (ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
            {
                lobbyName = "MagicBallCasualLobby";
            }
            else
            {
                lobbyName = "MagicBallScoreLobby";
            }

            string selfPvpId = DataController.GetInstance().GetSelfPvPID();
            int elo = DatacacheController.GetInstance().GetUserElo();

            // C0, C1 and C2 are listed in CustomRoomPropertiesForLobby so the lobby SQL filters in
            // AutoFindMatch can read the version, Elo and creator id.
            RoomOptions roomOptions = new RoomOptions() { MaxPlayers = maxPlayersPerRoom, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable(){
                { "C0", this.gameVersion },
                { "C1", elo },
                { "C2", selfPvpId }
            }, CustomRoomPropertiesForLobby = new[] { "C0", "C1", "C2" }};

            // PlayerTtl is in milliseconds: a dropped player keeps their slot for 50 seconds,
            // which is the window WaitForReconnect has for ReconnectAndRejoin. EmptyRoomTtl of 1
            // ms closes the room almost as soon as it is empty.
            roomOptions.PlayerTtl = 50000;
            roomOptions.EmptyRoomTtl = 1;
            
            // Random.Range with int arguments excludes the upper bound, so the suffix runs from
            // 1001 to 9999. An id of abc gives a name such as abc_4821, so repeated creates by the
            // same player rarely collide.
            int roomNumber = UnityEngine.Random.Range(1001, 10000);

            string roomName = selfPvpId + "_" + roomNumber;

            TypedLobby lobby = new TypedLobby(lobbyName, LobbyType.SqlLobby);

            PhotonNetwork.CreateRoom(roomName, roomOptions, lobby);
        }

        /// <summary>
        /// Creates a room named after this player's mid, so the friend's AutoFindFriendMatch can
        /// join it by name. PublishUserId exposes user ids in the room, and the expected-users list
        /// holds a slot for the friend.
        /// </summary>
        public void CreateFriendRoom()
        {
            if (!PhotonNetwork.IsConnected) { return; }

            Debug.Log("CreateFriendRoom");

            string lobbyName = "MagicBallFriendLobby";

            string selfMid = DatacacheController.GetInstance().GetSelfMid();
            // Empty mids are replaced by fixed placeholder names here and in the friend's lookup,
            // so the room name is never empty.
            if (selfMid == string.Empty)
            {
                selfMid = "NoCreateSelf";
            }

            RoomOptions roomOptions = new RoomOptions() { PublishUserId = true, MaxPlayers = maxPlayersPerRoom, 
                    CustomRoomProperties = new ExitGames.Client.Photon.Hashtable(){
                { "C0", this.gameVersion } }, CustomRoomPropertiesForLobby = new[] { "C0" }};

            roomOptions.PlayerTtl = 50000;
            roomOptions.EmptyRoomTtl = 1;
            
            string roomName = selfMid;

            string friendMid = DatacacheController.GetInstance().GetFriendMid();
            if (friendMid == string.Empty)
            {
                friendMid = "NoJoinFriend";
            }
            string[] expectedUser = new string[]{friendMid};

            TypedLobby lobby = new TypedLobby(lobbyName, LobbyType.SqlLobby);

            // Only the version goes into the lobby properties, because friend rooms are joined by
            // name rather than found through a filter.
            PhotonNetwork.CreateRoom(roomName, roomOptions, lobby, expectedUser);
        }

		/// <summary>
		/// Coroutine that resets state, starts the connection watchdog, connects and waits for
		/// Photon to be ready before matching. In friend mode it hands off to ForceFindFriendMatch
		/// before any of this runs.
		/// </summary>
		public IEnumerator ForceFindMatch()
		{
			Debug.Log("ForceFindMatch");

            if (ChessBattleScene.DataController.GetInstance().IsFriendPvPMode())
            {
                yield return ForceFindFriendMatch();
                yield break;
            }

			ResetProperty();

			processState = MatchProcessState.StartFindMatch;

            StartCheckNet();

            if (!PhotonNetwork.IsConnected)
            {
                Connect();
            }
            // Each second spent not ready, or under a connection delay, adds one. The check
            // happens before the increment, so a restart comes on the tenth pass, after about nine
            // seconds without a ready connection.
            int maxConnectTime = 8;
            int currentConnectTime = 0;

            while (true)
            {
                // Delay seconds still use up the budget, so a long delay ends in an immediate
                // restart once the flag clears.
                if (isLocalConnectionDelay)
                {
                    currentConnectTime ++;
                    yield return new WaitForSecondsRealtime(1f);
                    continue;
                }

                // RestartMatch stops this coroutine's host component and starts a fresh attempt,
                // so yield break only ends this pass.
                if (currentConnectTime > maxConnectTime)
                {
                    RestartMatch();
                    yield break;
                }

                if (!PhotonNetwork.IsConnectedAndReady)
                {
                    currentConnectTime ++;
                }
                else
                {
					break;
                }

                yield return new WaitForSecondsRealtime(1f);
            }

            // Runs only after IsConnectedAndReady is true; a join before that point would be
            // rejected by Photon.
            AutoFindMatch();
		}

        /// <summary>
        /// Friend-mode version of ForceFindMatch with the same nine-second connect budget. It also
        /// sets the Photon user id to the player's mid, because the friend's expected-users list
        /// and PublishUserId refer to that id.
        /// </summary>
        public IEnumerator ForceFindFriendMatch()
        {
            Debug.Log("ForceFindFriendMatch");

            ResetProperty();

            processState = MatchProcessState.StartFindMatch;

            StartCheckNet();

            string selfMid = DatacacheController.GetInstance().GetSelfMid();
            if (selfMid == string.Empty)
            {
                selfMid = "NoSetSelf";
            }

            // Authentication values are sent while connecting, so they are set before Connect is
            // called.
            PhotonNetwork.AuthValues = new AuthenticationValues(selfMid);

            if (!PhotonNetwork.IsConnected)
            {
                Connect();
            }

            int maxConnectTime = 8;
            int currentConnectTime = 0;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (isLocalConnectionDelay)
                {
                    currentConnectTime ++;
                    yield return new WaitForSecondsRealtime(1f);
                    continue;
                }

                if (currentConnectTime > maxConnectTime)
                {
                    RestartMatch();
                    yield break;
                }

                if (!PhotonNetwork.IsConnectedAndReady)
                {
                    currentConnectTime ++;
                }
                else
                {
					break;
                }

                yield return new WaitForSecondsRealtime(1f);
            }

            AutoFindFriendMatch();
        }

        /// <summary>
        /// Disconnects and stops every chain and coroutine on this component and on MainController.
        /// As a result, any matching coroutine hosted by MainController ends here too, along with
        /// anything else MainController was running.
        /// </summary>
        public void CancelMatch()
        {
            Debug.Log("CancelMatch");
            Disconnect();

            StopCheckNet();

            StopCheckOpponentEmoji();
            StopCheckWaitMatch();

            // Clears the coroutines RestartMatch, RestartMatchDelay and ForceRestartMatch started
            // on MainController, so a stale find loop cannot carry on after a cancel.
            ChessBattleScene.MainController.GetInstance().StopAllCoroutines();
            StopAllCoroutines();
        }

		/// <summary>
		/// Cancels everything, then begins a fresh search. The order matters: CancelMatch stops all
		/// MainController coroutines, so ForceRestartMatch has to be started afterwards or it would
		/// be killed at once. When called from a coroutine on this component, that coroutine is
		/// stopped as well.
		/// </summary>
		public void RestartMatch()
		{
			Debug.Log("RestartMatch");

            CancelMatch();

            ChessBattleScene.MainController.GetInstance().StartCoroutine(ForceRestartMatch());
		}

        /// <summary>
        /// Gives up on a real opponent after the wait timer runs out. The battle data is filled
        /// with a generated opponent and the battle preload starts on this component, after
        /// CancelMatch has already stopped the old coroutines.
        /// </summary>
        public void CancelMatchAndStartWithFakePvP()
        {
            Debug.Log("CancelMatchAndStartWithFakePvP");

            CancelMatch();

            ChessBattleScene.DataController.GetInstance().SetBattleDataWithFakeCheapUser();

            if (ChessBattleScene.MainController.GetInstance().pvpInfoMenu.IsActive())
            {
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Deactive();
            }

            StartCoroutine(ChessBattleScene.MainController.GetInstance().Preload());
        }

        public IEnumerator RestartMatchDelay(float delay)
        {
            // Waits in real time, so the delay is not affected by Time.timeScale.
            yield return new WaitForSecondsRealtime(delay);
            RestartMatch();
        }

        /// <summary>
        /// Restart path. It waits until the asynchronous disconnect from CancelMatch has finished,
        /// then shows the loading menu with its cancel button and runs ForceFindMatch on
        /// MainController.
        /// </summary>
        public IEnumerator ForceRestartMatch()
        {
            Debug.Log("ForceRestartMatch wait");

            ResetProperty();

            processState = MatchProcessState.StartFindMatch;

            // Connecting again before Photon has finished disconnecting would be skipped by
            // Connect's IsConnected check, so the loop waits for the disconnect.
            yield return new WaitUntil(() => {
                return !PhotonNetwork.IsConnected;
            });

            Debug.Log("ForceRestartMatch start");

            GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;
            if (!preLoadMenu.activeSelf)
            {
                preLoadMenu.SetActive(true);
            }
            // Restarts the loading animation even if the menu was already visible.
            preLoadMenu.GetComponent<Animator>().Play("Load");
            preLoadMenu.GetComponent<PreLoadMenu>().ShowCancelFindPvPMatchButton();

            ChessBattleScene.MainController.GetInstance().StartCoroutine(ForceFindMatch());
        }

        public void LeaveRoom()
        {
            if (!PhotonNetwork.IsConnected) { return; }

            Debug.Log("LeaveRoom");
            PhotonNetwork.LeaveRoom();
        }

        /// <summary>
        /// Asks Photon for the score lobby's rooms whose C0 equals 0. The result comes back through
        /// OnRoomListUpdate, which only logs the room names.
        /// </summary>
        public void ListRoom()
        {
            if (!PhotonNetwork.IsConnected) { return; }

            TypedLobby lobby = new TypedLobby("MagicBallScoreLobby", LobbyType.SqlLobby);
            string sql = "C0 = 0";
            PhotonNetwork.GetCustomRoomList(lobby, sql);
        }

        /// <summary>
        /// Spawns this client's networked observed object at the origin in interest group 0. That
        /// object carries the MatchPlayer, operation and emoji components both sides read.
        /// </summary>
        public void InitPlayer()
        {
            Debug.Log("InitPlayer");

            GameObject myPlayer = PhotonNetwork.Instantiate(this.observedPrefab.name, new Vector3(0,0,0), Quaternion.identity, 0);

            // Storing the id lets the lookups pick this object out exactly instead of relying on
            // IsMine.
            localInstantiationId = myPlayer.GetComponent<PhotonView>().InstantiationId;
        }

        /// <summary>
        /// Both clients arrive here: the host from OnPlayerEnteredRoom and the joiner from
        /// OnJoinedRoom. The battle only starts when the room is full.
        /// </summary>
        public void CheckAndBattle()
        {
            Debug.Log("CheckAndBattle");

            if (PhotonNetwork.CurrentRoom.PlayerCount == maxPlayersPerRoom)
            {
                GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;

                // An opponent has been found, so cancelling the search is no longer offered.
                preLoadMenu.GetComponent<PreLoadMenu>().CloseCancelFindPvPMatchButton();

                StartCoroutine(BattlePvP());
            }
        }

        /// <summary>
        /// Battle setup handshake. It waits for both observed objects, publishes local data, waits
        /// for both players' data, records the battle from local and opponent data, validates the
        /// opponent's team, then waits for both sides to finish. Finally it seeds the shared random
        /// generator and preloads. Each wait restarts matching after 8 seconds unless the info
        /// panel is showing.
        /// </summary>
        public IEnumerator BattlePvP()
        {
            Debug.Log("BattlePvP");

            yield return WaitUntilBothObservedObjectReady(8);

            // Fills the local MatchPlayer that the next wait checks on the opponent's side: name,
            // elves and a non-zero xCode.
            SendBattleData();

            yield return WaitUntilBothMatchPlayerInitFinished(8);

            SendProcessState(MatchProcessState.WaitLocalBattleDataSetting);

            Debug.Log("init local battle data");

            MatchPlayer localMatchPlayer = GetLocalMatchPlayer();
            MatchPlayer opponentMatchPlayer = GetOpponentMatchPlayer();

            // Battle data is only recorded for score/casual PvP or friend PvP; any other mode
            // cancels and returns to the start scene.
            if (DataController.GetInstance().IsPvPMode())
            {
                DataController.GetInstance().RecordPvPBattleData(
                localMatchPlayer,
                opponentMatchPlayer,
                BattleMode.PvP);
            }
            else if (DataController.GetInstance().IsFriendPvPMode())
            {
                DataController.GetInstance().RecordPvPBattleData(
                localMatchPlayer,
                opponentMatchPlayer,
                BattleMode.FriendPvP);
            }
            else
            {
                Debug.Log("battle mode error");
                CancelMatch();
                ChessBattleScene.MainController.GetInstance().BackToStartScene();
                yield break;
            }

            // The red team holds the opponent's recorded data. A team that fails the composition
            // rules drops this match and starts a new search.
            if (!IsRedTeamElfDataIsValid())
            {
                Debug.Log("opponent elf data invalid");
                RestartMatch();
                yield break;
            }

            SendProcessState(MatchProcessState.WaitBothBattleDataSetting);

            yield return WaitUntilBothBattleDataSettingFinished(8);

            // Addition gives the same seed on both clients no matter which side is local. Each
            // xCode is 501..1500, so for example 700 + 1200 = 1900, and both clients then draw the
            // same Random sequence.
            int seed = localMatchPlayer.xCode + opponentMatchPlayer.xCode;

            Debug.Log("local xCode " + localMatchPlayer.xCode);
            Debug.Log("opponent xCode " + opponentMatchPlayer.xCode);

            // Fallback when both codes are zero: the two team Elos, summed, give the same value on
            // both sides for the same reason.
            if (seed == 0)
            {
                int blueElo = ChessBattleScene.DataController.GetInstance().GetBlueTeamElo();
                int redElo = ChessBattleScene.DataController.GetInstance().GetRedTeamElo();

                seed = blueElo + redElo;
            }

            Debug.Log("Random seed " + seed);

            // Everything after this draws from UnityEngine.Random, so both clients must consume
            // random numbers in the same order to stay in step.
            UnityEngine.Random.InitState(seed);

            Debug.Log("Battle Preload");

            SendProcessState(MatchProcessState.WaitLocalBattlePreload);

            StartCoroutine(ChessBattleScene.MainController.GetInstance().Preload());

            // Emoji polling starts only once the battle is being loaded.
            StartCheckOpponentEmoji();
        }

        /// <summary>
        /// Returns every active MatchPlayer in the scene, one entry per object found.
        /// </summary>
        public List<MatchPlayer> GetAllMatchPlayer()
        {
            MatchPlayer[] all = MonoBehaviour.FindObjectsOfType<MatchPlayer>();

            List<MatchPlayer> result = new List<MatchPlayer>();

            for (int i = 0; i < all.Length; i++)
            {
                GameObject currentObservedObject = all[i].gameObject;

                result.Add(currentObservedObject.GetComponent<MatchPlayer>());
            }

            return result;
        }

        /// <summary>
        /// Finds this client's observed object among all active PhotonViews. With a stored
        /// instantiation id, only that exact view matches. Before InitPlayer, the first view this
        /// client owns whose owner is active is used. Returns null when none qualifies.
        /// </summary>
        public GameObject GetLocalObservedObject()
        {
            PhotonView[] all = MonoBehaviour.FindObjectsOfType<PhotonView>();

            for (int i = 0; i < all.Length; i++)
            {
                if (this.localInstantiationId != -1)
                {
                    if (all[i].InstantiationId == this.localInstantiationId)
                    {
                        return all[i].gameObject;
                    } 
                }
                else
                {
                    if (all[i].IsMine && all[i].IsOwnerActive)
                    {
                        return all[i].gameObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first PhotonView that is not the local one, so it assumes the scene's only
        /// PhotonViews are the two observed objects. Before InitPlayer, any view that is not owned
        /// here, or whose owner is inactive, counts as the opponent.
        /// </summary>
        public GameObject GetOpponentObservedObject()
        {
            PhotonView[] all = MonoBehaviour.FindObjectsOfType<PhotonView>();

            for (int i = 0; i < all.Length; i++)
            {
                if (this.localInstantiationId != -1)
                {
                    if (all[i].InstantiationId != this.localInstantiationId)
                    {
                        return all[i].gameObject;
                    }
                }
                else
                {
                    // Before the id is known, an inactive owner is enough to treat a local-looking
                    // view as the opponent's.
                    if (!all[i].IsMine || !all[i].IsOwnerActive)
                    {
                        return all[i].gameObject;
                    }
                }
            }

            return null;
        }

        public MatchPlayer GetLocalMatchPlayer()
        {
            // Returns null while disconnected, so callers treat a lost connection the same as a
            // missing object.
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject localObservedObject = GetLocalObservedObject();
            if (localObservedObject != null)
            {
                return localObservedObject.GetComponent<MatchPlayer>();
            }

            return null;
        }

        public MatchPlayer GetOpponentMatchPlayer()
        {
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject opponentObservedObject = GetOpponentObservedObject();

            if (opponentObservedObject != null)
            {
                return opponentObservedObject.GetComponent<MatchPlayer>();
            }

            return null;
        }

        public MatchPlayerOperation GetLocalMatchPlayerOperation()
        {
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject localObservedObject = GetLocalObservedObject();
            if (localObservedObject != null)
            {
                return localObservedObject.GetComponent<MatchPlayerOperation>();
            }

            return null;
        }

        public MatchPlayerOperation GetOpponentMatchPlayerOperation()
        {
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject opponentObservedObject = GetOpponentObservedObject();

            if (opponentObservedObject != null)
            {
                return opponentObservedObject.GetComponent<MatchPlayerOperation>();
            }

            return null;
        }

        public MatchPlayerEmoji GetLocalMatchPlayerEmoji()
        {
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject localObservedObject = GetLocalObservedObject();

            if (localObservedObject != null)
            {
                return localObservedObject.GetComponent<MatchPlayerEmoji>();
            }

            return null;
        }

        public MatchPlayerEmoji GetOpponentMatchPlayerEmoji()
        {
            if (!PhotonNetwork.IsConnected) {return null;}

            GameObject opponentObservedObject = GetOpponentObservedObject();

            if (opponentObservedObject != null)
            {
                return opponentObservedObject.GetComponent<MatchPlayerEmoji>();
            }

            return null;
        }

        /// <summary>
        /// Reads only the local phase, so it relies on processState having been moved to
        /// BattlePreloadFinished or a later phase elsewhere.
        /// </summary>
        public bool IsBothBattlePreloadFinished()
        {
            if (processState >= MatchProcessState.BattlePreloadFinished)
            {
                return true;
            }

            return false;
        }

        public bool IsGameOver()
        {
            if (processState == MatchProcessState.GameOver)
            {
                return true;
            }
            return false;
        }

        public bool IsLocalConnectionDelay()
        {
            return isLocalConnectionDelay;
        }

        public bool IsConnected()
        {
            return PhotonNetwork.IsConnected;
        }
        
        public bool IsMasterClient()
        {
            return PhotonNetwork.LocalPlayer.IsMasterClient;
        }

        /// <summary>
        /// Composition rules for the opponent's recorded team: total consume from 3 to 10
        /// inclusive, exactly four elves with no repeats, and exactly one king, placed at index 3.
        /// For example, a total consume of 11, or a king at index 2, fails.
        /// </summary>
        public bool IsRedTeamElfDataIsValid()
        {
            int totalConsume = DataController.GetInstance().GetRedTeamElfConsume();
            int elfNumber = DataController.GetInstance().GetRedTeamElfNumber();
            int kingNumber = DataController.GetInstance().GetRedTeamKingNumber();
            int kingIndex = DataController.GetInstance().GetRedTeamKingIndex();
            bool hasRepeatElf = DataController.GetInstance().IsRedTeamElfHasRepeat();

            Debug.Log("totalConsume " + totalConsume);
            Debug.Log("efl number " + elfNumber);
            Debug.Log("kingNumber " + kingNumber);
            Debug.Log("kingIndex " + kingIndex);
            Debug.Log("hasRepeatElf " + hasRepeatElf);

            if (totalConsume < 3 || totalConsume > 10 || elfNumber != 4 || hasRepeatElf)
            {
                return false;
            }

            if (kingNumber != 1 || kingIndex != 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Publishes the local phase by writing it into the local MatchPlayer, where the opponent's
        /// wait loops read it. Outside real PvP, including fake PvP, nothing changes, not even the
        /// local processState.
        /// </summary>
        public void SendProcessState(MatchProcessState state)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {return;}

            MatchPlayer localMatchPlayer = GetLocalMatchPlayer();
            if (localMatchPlayer != null)
            {
                localMatchPlayer.processState = (int)state;
            }

            processState = state;
        }

        /// <summary>
        /// Stamps the emoji with whole seconds of unscaled fixed time. The opponent's
        /// CheckOpponentEmoji shows it only if the stamp has moved more than 3 past the last one it
        /// showed.
        /// </summary>
        public void SendEmojiOption(int optionId, int randomOffset)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {return;}

            MatchPlayerEmoji localMatchPlayerEmoji = GetLocalMatchPlayerEmoji();
            if (localMatchPlayerEmoji != null)
            {
                localMatchPlayerEmoji.time = Mathf.FloorToInt(Time.fixedUnscaledTime);
                localMatchPlayerEmoji.optionId = optionId;
                localMatchPlayerEmoji.randomOffset = randomOffset;
            }
        }

        /// <summary>
        /// Marks this player as surrendered and moves to GameOver. From then on, OnDisconnected and
        /// OnPlayerLeftRoom ignore later events.
        /// </summary>
        public void SendSurrender()
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {return;}

            Debug.Log("SendSurrender");

            MatchPlayer localMatchPlayer = GetLocalMatchPlayer();

            // Skipped if the local player object is gone; the flag is read by the opponent's
            // CheckOpponentSurrender.
            if (localMatchPlayer != null)
            {
                localMatchPlayer.isSurrender = true;
            }

            SendProcessState(MatchProcessState.GameOver);

            this.processState = MatchProcessState.GameOver;
        }

        /// <summary>
        /// Publishes this player's name, level, score, first four elves and a random xCode through
        /// the local MatchPlayer. Only indices 0 to 3 of the elf list are copied, so the egg entry
        /// appended at the end is not sent.
        /// </summary>
        public void SendBattleData()
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {return;}

            if (!PhotonNetwork.IsConnected)
            {
                Debug.Log("SendBattleData with disconnected");
                return;
            }

            if (GetLocalObservedObject() == null)
            {
                Debug.Log("SendBattleData with null local observerd object");
                return;
            }

            List<PlayerElfData> playerElfList = new List<PlayerElfData>();

            // Slots with typeId -1 become null entries, which keeps each elf at its original index
            // in the list.
            List<ElfData> elfList = DatacacheController.GetInstance().GetPlayElfDataList(false);
            for (int i = 0; i < elfList.Count; i++)
            {
                int typeId = elfList[i].typeId;

                if (typeId == -1)
                {
                    playerElfList.Add(null);
                }
                else
                {
                    var elfData = elfList[i];
                    var playerElfData = new PlayerElfData();
                    playerElfData.name = elfData.name;
                    playerElfData.typeId = elfData.typeId;

                    playerElfList.Add(playerElfData);
                }
            }

            var eggData = new PlayerElfData();
            eggData.name = string.Empty;
            eggData.typeId = 0;
            playerElfList.Add(eggData);

            // The upper bound is exclusive, giving 501..1500. The code is never zero, and the next
            // wait loop relies on that to know this data has arrived.
            int xCode = UnityEngine.Random.Range(501, 1501);

            var userData = new UserData();
            userData.name = DatacacheController.GetInstance().gameData.user.name;
            userData.level = DatacacheController.GetInstance().gameData.user.level;
            userData.score = DatacacheController.GetInstance().gameData.user.score;

            MatchPlayer localMatchPlayer = GetLocalMatchPlayer();
            localMatchPlayer.userName = DatacacheController.GetInstance().gameData.user.name;
            localMatchPlayer.userLevel = DatacacheController.GetInstance().gameData.user.level;
            localMatchPlayer.userScore = DatacacheController.GetInstance().gameData.user.score;
            localMatchPlayer.elf01TypeId = playerElfList[0].typeId;
            localMatchPlayer.elf02TypeId = playerElfList[1].typeId;
            localMatchPlayer.elf03TypeId = playerElfList[2].typeId;
            localMatchPlayer.elf04TypeId = playerElfList[3].typeId;
            localMatchPlayer.elf01Name = playerElfList[0].name;
            localMatchPlayer.elf02Name = playerElfList[1].name;
            localMatchPlayer.elf03Name = playerElfList[2].name;
            localMatchPlayer.elf04Name = playerElfList[3].name;
            localMatchPlayer.xCode = xCode;
            // The MatchPlayer field moves straight to WaitBothBattleDataSetting, while the
            // controller's own processState is set separately by BattlePvP.
            localMatchPlayer.processState = (int)MatchProcessState.WaitBothBattleDataSetting;
        }

        /// <summary>
        /// Replays the last move after a connection delay so the opponent sees it again. If no move
        /// is stored, it publishes a reset instead, so the opponent reads None.
        /// </summary>
        public void ResentOperation()
        {
            Debug.Log("ResentOperation");

            if (this.lastLocalOperation == null)
            {
                Debug.Log("lastLocalOperation null");
                SendResetOperation();
                return;
            }

            MatchOperationActionID actionId = (MatchOperationActionID)this.lastLocalOperation.actionId;
            int elfIndex = this.lastLocalOperation.elfIndex;
            int moveX = this.lastLocalOperation.moveX;
            int moveY = this.lastLocalOperation.moveY;

            SendOperation(actionId, elfIndex, moveX, moveY);
        }
        
        /// <summary>
        /// Publishes a move through the local MatchPlayerOperation and marks it finished.
        /// </summary>
        public void SendOperation(MatchOperationActionID pActionId, int pElfIndex, int pMoveX, int pMoveY)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {return;}

            // The move is stored before the connection check. If the network object cannot be
            // written now, ResentOperation can still replay the move once the connection recovers.
            if (this.lastLocalOperation == null)
            {
                this.lastLocalOperation = new LastLocalOperation();
            }

            this.lastLocalOperation.actionId = (int)pActionId;
            this.lastLocalOperation.elfIndex = pElfIndex;
            this.lastLocalOperation.moveX = pMoveX;
            this.lastLocalOperation.moveY = pMoveY;
            this.lastLocalOperation.isFinished = true;

            if (!PhotonNetwork.IsConnected) {return;}

            MatchPlayerOperation localMatchPlayerOperation = GetLocalMatchPlayerOperation();
            if (localMatchPlayerOperation == null)
            {
                return;
            }

            Debug.Log("SendOperation");
            
            localMatchPlayerOperation.actionId = (int)pActionId;
            localMatchPlayerOperation.elfIndex = pElfIndex;
            localMatchPlayerOperation.moveX = pMoveX;
            localMatchPlayerOperation.moveY = pMoveY;
            localMatchPlayerOperation.isFinished = true;
        }

		/// <summary>
		/// Clears the published operation to None with -1 indices and isFinished false. The
		/// opponent's WaitUntilOpponentResetOperation waits for this None.
		/// </summary>
		public void SendResetOperation()
		{
			if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) { return; }

            if (!PhotonNetwork.IsConnected) {return;}

            MatchPlayerOperation localMatchPlayerOperation = GetLocalMatchPlayerOperation();
            if (localMatchPlayerOperation == null)
            {
                return;
            }

            Debug.Log("SendResetOperation");

            localMatchPlayerOperation.actionId = (int)MatchOperationActionID.None;
            localMatchPlayerOperation.elfIndex = -1;
            localMatchPlayerOperation.moveX = -1;
            localMatchPlayerOperation.moveY = -1;
            localMatchPlayerOperation.isFinished = false;

            // With no stored move, a later ResentOperation publishes a reset again instead of
            // repeating an old move.
            lastLocalOperation = null;
        }

        /// <summary>
        /// Polls once per frame until both MatchPlayers exist. Time spent under a connection delay
        /// is not added to waitTime. The timeout, 8 seconds from BattlePvP, restarts matching only
        /// while the info panel is hidden; while it shows, the loop keeps waiting.
        /// </summary>
        public IEnumerator WaitUntilBothObservedObjectReady(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                // Scaled frame time is summed per polled frame, so the limit counts game seconds
                // of polling.
                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
                {
                    Debug.LogError("init observed object delay");
                    RestartMatch();
                    yield break;
                }

                MatchPlayer opponentPlayer = GetOpponentMatchPlayer();
                MatchPlayer myPlayer = GetLocalMatchPlayer();

                if (myPlayer != null && opponentPlayer != null)
                {
                    // The wait has succeeded, so a leftover info panel is closed, unless a delay
                    // is still being reported.
                    if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                    {
                        pvpInfoMenu.Deactive();
                    }
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Waits until both MatchPlayers have a non-empty name and a non-zero xCode, which means
        /// both sides have run SendBattleData. Timeout and pause rules are the same as
        /// WaitUntilBothObservedObjectReady.
        /// </summary>
        public IEnumerator WaitUntilBothMatchPlayerInitFinished(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}
            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
                {
                    Debug.LogError("init both match player delay");
                    RestartMatch();
                    yield break;
                }

                MatchPlayer myPlayer = GetLocalMatchPlayer();
                MatchPlayer opponentPlayer = GetOpponentMatchPlayer();

                // some player data is empty
                if (myPlayer == null || opponentPlayer == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (myPlayer.userName == string.Empty || opponentPlayer.userName == string.Empty)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (myPlayer.xCode == 0 || opponentPlayer.xCode == 0)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        /// <summary>
        /// Waits until both MatchPlayers report WaitBothBattleDataSetting or a later phase, meaning
        /// both sides have recorded and validated the battle data. Timeout and pause rules match
        /// the other setup waits.
        /// </summary>
        public IEnumerator WaitUntilBothBattleDataSettingFinished(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            Debug.Log("WaitUntilBothBattleDataSettingFinished");

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
                {
                    Debug.LogError("init both battle data delay");
                    RestartMatch();
                    yield break;
                }

                MatchPlayer myPlayer = GetLocalMatchPlayer();
                MatchPlayer opponentPlayer = GetOpponentMatchPlayer();

                // some player data is empty
                if (myPlayer == null || opponentPlayer == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (myPlayer.processState < (int)MatchProcessState.WaitBothBattleDataSetting)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (opponentPlayer.processState < (int)MatchProcessState.WaitBothBattleDataSetting)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        /// <summary>
        /// Announces that this side is waiting, then waits until the opponent reports
        /// WaitOpponentSendOperation or BattleStart. It never restarts: on timeout it shows the
        /// reconnect panel with a 10-second countdown, and it keeps polling either way.
        /// </summary>
        public IEnumerator WaitUntilOpponentLaunchOperationFinished(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            Debug.Log("WaitUntilOpponentLaunchOperationFinished");

            processState = MatchProcessState.WaitOpponentLaunchOperationFinished;
            SendProcessState(processState);

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            bool hasLocalNetDelay = false;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    hasLocalNetDelay = true;
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                // After a delay clears, the last move is resent once, then the loop pauses a
                // second before polling, giving the opponent a fresh copy of a move it may have
                // missed.
                if (hasLocalNetDelay)
                {
                    hasLocalNetDelay = false;
                    ResentOperation();
                    yield return new WaitForSecondsRealtime(1.0f);
                    continue;
                }

                waitTime += Time.deltaTime;

                // The panel check means the timeout UI is opened once; later passes see the panel
                // active and skip it.
                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    Debug.LogError("enemy launch operation time out");
                    // During blue's turn, the blue round timer is stopped so the local player is
                    // not charged for the opponent's silence.
                    if (ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
                    {
                        ChessBattleScene.MainController.GetInstance().battleMenu.StopBlueRoundTimer();
                    }

                    pvpInfoMenu.Active();
                    pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                    pvpInfoMenu.StartWaitRedTeamConnect(10);
                    pvpInfoMenu.ZoomIn();
                }

                MatchPlayer opponentMatchPlayer = GetOpponentMatchPlayer();

                if (opponentMatchPlayer == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (opponentMatchPlayer.processState != (int)MatchProcessState.WaitOpponentSendOperation 
                      && opponentMatchPlayer.processState != (int)MatchProcessState.BattleStart)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        /// <summary>
        /// Waits until the opponent's published operation is back to None, meaning they ran
        /// SendResetOperation. On timeout it shows the 10-second reconnect panel and keeps polling.
        /// </summary>
        public IEnumerator WaitUntilOpponentResetOperation(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            Debug.Log("WaitUntilOpponentResetOperation");

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    Debug.LogError("enemy reset operation tag time out");

                    pvpInfoMenu.Active();
                    pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                    pvpInfoMenu.StartWaitRedTeamConnect(10);
                    pvpInfoMenu.ZoomIn();
                }

                MatchPlayerOperation opponentOperation = GetOpponentMatchPlayerOperation();

                if (opponentOperation == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (opponentOperation.actionId != (int)MatchOperationActionID.None)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        /// <summary>
        /// Waits until the opponent reports WaitBothBattlePreload or later. On timeout it shows the
        /// reconnect panel and keeps polling. The battle mode is logged before the PvP check, so
        /// battleData must exist even outside PvP.
        /// </summary>
        public IEnumerator WaitUntilBothBattlePreloadFinished(int maxWaitTime)
        {
            Debug.Log("battleData.battleMode " + DatacacheController.GetInstance().battleData.battleMode);

            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            Debug.Log("WaitUntilBothBattlePreloadFinished");

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    Debug.LogError("enemy battle scene preload time out");

                    pvpInfoMenu.Active();
                    pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                    pvpInfoMenu.StartWaitRedTeamConnect(10);
                    pvpInfoMenu.ZoomIn();
                }

                MatchPlayer opponentMatchPlayer = GetOpponentMatchPlayer();

                if (opponentMatchPlayer == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (opponentMatchPlayer.processState < (int)MatchProcessState.WaitBothBattlePreload)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        /// <summary>
        /// Waits until the opponent publishes a real move. On timeout it shows the operation-wait
        /// panel with a 5-second countdown instead of the reconnect panel.
        /// </summary>
        public IEnumerator WaitUntilOpponentSendOperation(int maxWaitTime)
        {
            if (!DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsFakePvPMode()) {yield break;}

            Debug.Log("WaitUntilOpponentSendOperation");

            float waitTime = 0.0f;

            var pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            while (true)
            {
                if (this.isLocalConnectionDelay)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;

                if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive()  && !isLocalConnectionDelay)
                {
                    Debug.LogError("enemy operation time out");

                    pvpInfoMenu.Active();
                    pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamOperation);
                    pvpInfoMenu.StartWaitRedTeamOperation(5);
                    pvpInfoMenu.ZoomIn();
                }

                MatchPlayerOperation opponentOperation = GetOpponentMatchPlayerOperation();

                if (opponentOperation == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                // Only a move, jump or go-back counts as a real operation; None or any other
                // value keeps the wait going.
                if (opponentOperation.actionId != (int)MatchOperationActionID.Move && opponentOperation.actionId != (int)MatchOperationActionID.Jump && opponentOperation.actionId != (int)MatchOperationActionID.GoBack)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                if (pvpInfoMenu.IsActive() && !isLocalConnectionDelay)
                {
                    pvpInfoMenu.Deactive();
                }

                yield break;
            }
        }

        public override void OnConnectedToMaster()
        {
            Debug.Log("OnConnectedToMaster");
        }
        
        /// <summary>
        /// No room matched the filter, so this player creates one and waits to be found.
        /// </summary>
        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            Debug.Log("OnJoinRandomFailed");
            CreateRoom();
        }

        /// <summary>
        /// Runs for both the creator and the joiner.
        /// </summary>
        public override void OnJoinedRoom()
        {
            Debug.Log("OnJoinedRoom");

            // A rejoin after WaitForReconnect also lands here. Returning once a match exists keeps
            // a second observed object from being spawned and the battle from starting twice.
            if (processState >= MatchProcessState.OpponentMatched) { return; }
            InitPlayer();

            if (PhotonNetwork.IsMasterClient)
            {
            }

            // A full room on joining means this client is the second player and the match can
            // start at once.
            if (PhotonNetwork.CurrentRoom.PlayerCount == maxPlayersPerRoom)
            {
                StopCheckWaitMatch();
                processState = MatchProcessState.OpponentMatched;
                CheckAndBattle();
            }
            else
            {
                // The < check keeps the phase from moving backwards.
                if (processState < MatchProcessState.WaitOpponentJoinRoom)
                {
                    processState = MatchProcessState.WaitOpponentJoinRoom;
                }
            }
        }

		/// <summary>
		/// Room creation can fail, for example when the name is taken. Matching restarts after a
		/// one-second pause run on MainController.
		/// </summary>
		public override void OnCreateRoomFailed(short returnCode, string message)
		{
			Debug.Log("OnCreateRoomFailed");
            Debug.Log("OnCreateRoomFailed returnCode " + returnCode);
            Debug.Log("OnCreateRoomFailed message " + message);

            ChessBattleScene.MainController.GetInstance().StartCoroutine(RestartMatchDelay(1.0f));
		}

        /// <summary>
        /// In score or casual PvP, a created room normally gets the 30-second fallback timer. In
        /// score mode, players with Elo of 410 or above get no timer and wait for a real opponent;
        /// friend mode never gets a timer here.
        /// </summary>
        public override void OnCreatedRoom()
        {
            Debug.Log("OnCreatedRoom");

            if (DataController.GetInstance().IsPvPMode())
            {
                int userElo = DataController.GetInstance().GetUserElo();
                if (DataController.GetInstance().IsPvPCasualMode() || (!DataController.GetInstance().IsPvPCasualMode() && userElo < 410))
                {
                    StartCheckWaitMatch(0);
                }
                else
                {
                    StopCheckWaitMatch();
                }
            }
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            Debug.Log("OnRoomListUpdate");
            Debug.Log("roomList number " + roomList.Count);

            for (int i = 0; i < roomList.Count; i++)
            {
                Debug.Log("room name " + roomList[i].Name);
            }
        }

        public override void OnLeftRoom()
        {
            Debug.Log("OnLeftRoom");
        }

        /// <summary>
        /// JoinRoom is only used by the friend path. There, a failed join before a match means the
        /// friend has no room yet, so this player creates theirs and waits. In PvP, matching
        /// restarts after one second.
        /// </summary>
        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            Debug.Log("OnJoinRoomFailed");

            if (DataController.GetInstance().IsFriendPvPMode())
            {
                if (processState < MatchProcessState.OpponentMatched)
                {
                    CreateFriendRoom();
                }

                return;
            }

            if (DataController.GetInstance().IsPvPMode())
            {
                if (processState < MatchProcessState.OpponentMatched)
                {
                    ChessBattleScene.MainController.GetInstance().StartCoroutine(RestartMatchDelay(1.0f));
                }
            }
        }

        public override void OnJoinedLobby()
        {
            Debug.Log("OnJoinedLobby");
        }
        
        public override void OnLeftLobby()
        {
            Debug.Log("OnLeftLobby");
        }

        /// <summary>
        /// None and GameOver are ignored. After a match exists, it tries to rejoin the same room;
        /// before that, it simply restarts the search.
        /// </summary>
        public override void OnDisconnected(DisconnectCause cause)
        {
            Debug.Log("OnDisconnected");

            if (this.processState == MatchProcessState.GameOver || this.processState == MatchProcessState.None)
            {
                return;
            }

            if (this.processState >= MatchProcessState.OpponentMatched)
            {
                StartCoroutine(WaitForReconnect());
            }
            else
            {
                RestartMatch();
            }
        }

        /// <summary>
        /// Runs on the player already in the room when someone joins.
        /// </summary>
        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            Debug.Log("OnPlayerEnteredRoom");

            PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            // Ignores entries once a match is in progress, including the opponent rejoining after
            // a drop.
            if (processState >= MatchProcessState.OpponentMatched) { return; }

            if (PhotonNetwork.CurrentRoom.PlayerCount == maxPlayersPerRoom)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    // Only the master client may change room properties. Hiding the room removes
                    // it from lobby listings and random matching, so no third player is sent to
                    // it.
                    PhotonNetwork.CurrentRoom.IsVisible = false;
                }

                StopCheckWaitMatch();

                processState = MatchProcessState.OpponentMatched;
                CheckAndBattle();
            }
        }

        /// <summary>
        /// Once the battle has reached the preload phase and the opponent's object is still
        /// present, it checks whether they surrendered. Before a match, it restarts the search.
        /// Between matching and preload, it leaves recovery to the connection checks.
        /// </summary>
        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            Debug.Log("OnPlayerLeftRoom");

            if (this.processState == MatchProcessState.GameOver)
            {
                return;
            }

            MatchPlayer opponentPlayer = GetOpponentMatchPlayer();

            if (opponentPlayer != null && this.processState >= MatchProcessState.WaitLocalBattlePreload)
            {
                StartCoroutine(this.CheckOpponentSurrender());
                return;
            }

            Debug.Log("opponentPlayer null");

            if (processState >= MatchProcessState.OpponentMatched) { return; }

            processState = MatchProcessState.None;
            RestartMatch();
        }

        /// <summary>
        /// Reads the opponent's surrender flag every half second, six times (about 3 seconds). The
        /// MatchPlayer is taken once at the start, so only the object present then is watched.
        /// </summary>
        public IEnumerator CheckOpponentSurrender()
        {
            Debug.Log("CheckOpponentSurrender");

            MatchPlayer opponentPlayer = GetOpponentMatchPlayer();

            int checkTimes = 0;

            while (true)
            {
                if (checkTimes >= 6)
                {
                    // timeout
                    yield break;
                }

                if (opponentPlayer != null && opponentPlayer.isSurrender)
                {
                    ChessBattleScene.MainController.GetInstance().battleMenu.Pause();
                    ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();
                    // Setting GameOver before CancelMatch makes OnDisconnected ignore the
                    // disconnect that CancelMatch causes.
                    this.processState = MatchProcessState.GameOver;
                    ChessBattleScene.MainController.GetInstance().ShowRedTeamSurrenderInfo();
                    CancelMatch();
                    yield break;
                }

                checkTimes ++;

                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        /// <summary>
        /// Reconnect after a drop mid-match. It first waits for a backup-host request to succeed
        /// (up to 20 tries, 3.5 seconds apart, about 70 seconds), then calls ReconnectAndRejoin. It
        /// then polls up to 20 times at 0.5 seconds (10 seconds) to be back in the room with both
        /// players. Any failure shows the local-disconnect result and ends the match.
        /// </summary>
        public IEnumerator WaitForReconnect()
        {
            int checkBackupHostFailTimes = 0;

            // The regular connection check is stopped during the backup-host probing so it does
            // not compete with it, and is restarted once a request succeeds.
            StopCheckNet();

            while (true)
            {
                if (checkBackupHostFailTimes >= 20)
                {
                    Debug.Log("WaitForReconnect error : can't connect to net");
                    ForceShowBlueTeamDisconnect();
                    yield break;
                }

                var response = new ResponseData<object>();
                yield return ApiRequst.GetInstance().CheckNetByBackupHost(response);
                if (response.Status != (int)ApiStatus.OK)
                {
                    checkBackupHostFailTimes ++;
                    // Raising the flag pauses the wait loops and the wait-match timer while the
                    // network is unavailable.
                    this.isLocalConnectionDelay = true;
                    yield return new WaitForSecondsRealtime(3.5f);
                    continue;
                }

                break;
            }

            StartCheckNet();

            Debug.Log("start WaitForReconnect");

            // ReconnectAndRejoin needs the client to have left the room state first, so the rejoin
            // waits until PhotonNetwork.InRoom is false.
            yield return new WaitUntil(() => {
                if (!PhotonNetwork.InRoom)
                {
                    return true;
                }

                return false;
            });

            // A false result means Photon could not even start the rejoin, for example with no
            // previous room to return to. The room keeps a dropped player's slot only for the 50
            // seconds of PlayerTtl.
            bool canReJoin = PhotonNetwork.ReconnectAndRejoin();

            if (!canReJoin)
            {
                Debug.Log("WaitForReconnect error : can't rejoin room");
                ForceShowBlueTeamDisconnect();
                yield break;
            }

            int rejoinRoomTimeOut = 0;

            while (true)
            {
                if (PhotonNetwork.InRoom && PhotonNetwork.IsConnectedAndReady)
                {
                    break;
                }

                rejoinRoomTimeOut ++;

                if (rejoinRoomTimeOut >= 20)
                {
                    Debug.Log("WaitForReconnect error : rejoin room time out");
                    ForceShowBlueTeamDisconnect();
                    yield break;
                }

                yield return new WaitForSecondsRealtime(0.5f);
            }

            if (PhotonNetwork.CurrentRoom == null)
            {
                Debug.Log("WaitForReconnect error : room no exist");
                ForceShowBlueTeamDisconnect();
                yield break;
            }

            // The opponent may have left while this player was offline, and a one-player room
            // cannot continue.
            if (PhotonNetwork.CurrentRoom.PlayerCount != maxPlayersPerRoom)
            {
                Debug.Log("WaitForReconnect error : player leave");
                ForceShowBlueTeamDisconnect();
                yield break;
            }

            Debug.Log("WaitForReconnect success");

            if (
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.IsActive() 
                && ChessBattleScene.MainController.GetInstance().pvpInfoMenu.GetCurrentMode() == ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect
            ){
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Deactive();
            }

            StartCheckNet();
        }

        /// <summary>
        /// Ends the match because the opponent disconnected. During loading it shows the result
        /// without battle progress; from BattlePreloadFinished onward it shows it with progress. In
        /// any earlier phase it does nothing and returns false.
        /// </summary>
        public bool ForceShowRedTeamDisconnect()
        {
            if (processState == MatchProcessState.WaitBothBattlePreload || processState == MatchProcessState.WaitLocalBattlePreload)
            {
                ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();
                ChessBattleScene.MainController.GetInstance().ShowRedTeamDisconnctInfo(false);
                
                CancelMatch();

                return true;
            }
            else if (processState >= MatchProcessState.BattlePreloadFinished)
            {
                ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();
                ChessBattleScene.MainController.GetInstance().ShowRedTeamDisconnctInfo(true);

                CancelMatch();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as ForceShowRedTeamDisconnect, but for this player's own disconnect. It returns
        /// false, and leaves the match running, when called before the loading phases.
        /// </summary>
        public bool ForceShowBlueTeamDisconnect()
        {
            if (processState == MatchProcessState.WaitBothBattlePreload || processState == MatchProcessState.WaitLocalBattlePreload)
            {
                ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();

                ChessBattleScene.MainController.GetInstance().ShowBlueTeamDisconnctInfo(false);
                
                CancelMatch();

                return true;
            }
            else if (processState >= MatchProcessState.BattlePreloadFinished)
            {
                ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();

                ChessBattleScene.MainController.GetInstance().ShowBlueTeamDisconnctInfo(true);

                CancelMatch();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the connection-check chain unless one is already recorded in checkNetCoroutine.
        /// </summary>
        public void StartCheckNet()
        {
            if (this.checkNetCoroutine == null)
            {
                Debug.Log("StartCheckNet");
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
            }
        }

        public void StopCheckNet()
        {
            if (this.checkNetCoroutine != null)
            {
                Debug.Log("StopCheckNet");
                StopCoroutine(this.checkNetCoroutine);
                this.checkNetCoroutine = null;
            }
        }

        /// <summary>
        /// Shows the reconnect panel with a countdown chosen by phase: 15 seconds while searching
        /// or setting up, and 30 seconds once the battle has started. In any other phase it shows
        /// nothing.
        /// </summary>
        public void DisplayDisconnectInfo()
        {
            PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            if (processState == MatchProcessState.StartFindMatch 
                || processState == MatchProcessState.WaitOpponentJoinRoom)
            {
                // While searching, any visible panel is left alone, so repeated failed checks do
                // not restart the countdown.
                if (pvpInfoMenu.IsActive())
                {
                    return;
                }

                Debug.Log("disconnect when find match");

                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect);
                pvpInfoMenu.SetLoadingTimerText("15");
                pvpInfoMenu.Active();
                pvpInfoMenu.StartWaitBlueTeamConnect(15);
                pvpInfoMenu.ZoomIn();

                return;
            }

            if (processState == MatchProcessState.OpponentMatched 
                || processState == MatchProcessState.WaitLocalNetworkObjectCreated 
                || processState == MatchProcessState.WaitBothNetworkObjectCreated 
                || processState == MatchProcessState.WaitLocalBattleDataSetting 
                || processState == MatchProcessState.WaitBothBattleDataSetting 
                || processState == MatchProcessState.WaitLocalBattlePreload 
                || processState == MatchProcessState.WaitBothBattlePreload
            ){
                // During setup, an active panel is kept unless it is the operation-wait panel,
                // which gets replaced by the reconnect panel.
                if (pvpInfoMenu.IsActive() && pvpInfoMenu.GetCurrentMode() != ChessBattleScene.PvPInfoMenu.PvPInfoMode.None && pvpInfoMenu.GetCurrentMode() != ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamOperation)
                {
                    return;
                }

                Debug.Log("disconnect when init battle");

                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect);
                pvpInfoMenu.SetLoadingTimerText("15");
                pvpInfoMenu.Active();
                pvpInfoMenu.StartWaitBlueTeamConnect(15);
                pvpInfoMenu.ZoomIn();

                return;
            }

            if (processState == MatchProcessState.BattleStart 
                || processState == MatchProcessState.LocalRoundBegin 
                || processState == MatchProcessState.WaitOpponentSendOperation 
                || processState == MatchProcessState.WaitOpponentLaunchOperationFinished
            ){
                // The red round timer is stopped during a local delay, and
                // CheckLocalConnectionForMatchStart resumes it once the connection passes. The
                // blue round timer is resumed here.
                if (ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red)
                {
                    ChessBattleScene.MainController.GetInstance().battleMenu.StopRedRoundTimer();
                }

                if (ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
                {
                    ChessBattleScene.MainController.GetInstance().battleMenu.ResumeBlueRoundTimer();
                }

                if (pvpInfoMenu.IsActive() && pvpInfoMenu.GetCurrentMode() != ChessBattleScene.PvPInfoMenu.PvPInfoMode.None && pvpInfoMenu.GetCurrentMode() != ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamOperation)
                {
                    return;
                }

                Debug.Log("disconnect after battle start");

                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect);
                pvpInfoMenu.SetLoadingTimerText("30");
                pvpInfoMenu.Active();
                pvpInfoMenu.StartWaitBlueTeamConnect(30);
                pvpInfoMenu.ZoomIn();

                return;
            }
        }

        /// <summary>
        /// One link of the endless connection-check chain. It picks a variant from the phase on
        /// each link, so the chain switches to the in-match checks once an opponent is found. Each
        /// variant ends by starting the next link and storing its handle, so only StopCheckNet or
        /// StopAllCoroutines ends the chain.
        /// </summary>
        public IEnumerator CheckLocalConnection()
        {
            if (this.processState < MatchProcessState.OpponentMatched)
            {
                yield return this.CheckLocalConnectionForMatchNoStart();
            }
            else
            {
                yield return this.CheckLocalConnectionForMatchStart();
            }
        }

        /// <summary>
        /// Connection checks while searching. It checks device reachability, then presence in the
        /// room while waiting for an opponent, then an HTTP check, then room presence again,
        /// because the request takes time. A failure raises the delay flag, shows the panel and
        /// tries again 0.5 to 1 seconds later.
        /// </summary>
        public IEnumerator CheckLocalConnectionForMatchNoStart()
        {
            // While idle or after the game ends, it only ticks once a second without checking
            // anything.
            if (
                this.processState == MatchProcessState.None || this.processState == MatchProcessState.GameOver)
            {
                yield return new WaitForSecondsRealtime(1.0f);
                Debug.Log("MatchNoStart check conn event 000");
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("MatchNoStart disconnect for network not reachable");
                this.isLocalConnectionDelay = true;
                DisplayDisconnectInfo();
                yield return new WaitForSecondsRealtime(0.5f);
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            if (processState == MatchProcessState.WaitOpponentJoinRoom)
            {
                if (!PhotonNetwork.InRoom)
                {
                    Debug.Log("MatchNoStart disconnect for not in room");
                    this.isLocalConnectionDelay = true;
                    DisplayDisconnectInfo();
                    yield return new WaitForSecondsRealtime(0.5f);
                    this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                    yield break;
                }
            }

            var response = new ResponseData<object>();
            yield return ApiRequst.GetInstance().CheckNet(response);

            if (response.Status != (int)ApiStatus.OK)
            {
                Debug.Log("MatchNoStart disconnect for web request fail");
                this.isLocalConnectionDelay = true;
                DisplayDisconnectInfo();
                yield return new WaitForSecondsRealtime(1.0f);
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            if (processState == MatchProcessState.WaitOpponentJoinRoom)
            {
                if (!PhotonNetwork.InRoom)
                {
                    Debug.Log("MatchNoStart disconnect for not in room after request");
                    this.isLocalConnectionDelay = true;
                    DisplayDisconnectInfo();
                    yield return new WaitForSecondsRealtime(0.5f);
                    this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                    yield break;
                }
            }

            // connection normal
            if (
                pvpInfoMenu.IsActive() 
                && pvpInfoMenu.GetCurrentMode() == ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect
            )
            {
                Debug.Log("MatchNoStart connect event 001");
                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Deactive();
            }
            // Both branches clear the flag; only the interval differs. Right after recovering, the
            // next check comes after 1 second to confirm; otherwise checks come every 5 seconds.
            if (this.isLocalConnectionDelay)
            {
                this.isLocalConnectionDelay = false;
                yield return new WaitForSecondsRealtime(1f);
            }
            else
            {
                this.isLocalConnectionDelay = false;
                yield return new WaitForSecondsRealtime(5f);
            }
            
            this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
        }

        /// <summary>
        /// Connection checks after a match is found. Besides the searching checks, it also fails
        /// when the local observed object has disappeared after object creation, or when Photon has
        /// resent three or more reliable commands since the last baseline.
        /// </summary>
        public IEnumerator CheckLocalConnectionForMatchStart()
        {
            if (this.processState == MatchProcessState.None || this.processState == MatchProcessState.GameOver)
            {
                yield return new WaitForSecondsRealtime(1f);
                Debug.Log("MatchStart check conn event 000");
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("MatchStart disconnect for network not reachable");
                this.isLocalConnectionDelay = true;
                DisplayDisconnectInfo();
                yield return new WaitForSecondsRealtime(0.5f);
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            // Before WaitLocalNetworkObjectCreated has passed, the object may simply not exist
            // yet, so its absence is not treated as a failure.
            if (this.processState > MatchProcessState.WaitLocalNetworkObjectCreated)
            {
                if (this.processState != MatchProcessState.GameOver && GetLocalObservedObject() == null)
                {
                    Debug.Log("MatchStart disconnect for load local object fail");
                    this.isLocalConnectionDelay = true;
                    DisplayDisconnectInfo();
                    yield return new WaitForSecondsRealtime(0.5f);
                    this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                    yield break;
                }
            }

            if (this.processState >= MatchProcessState.OpponentMatched)
            {
                if (!PhotonNetwork.InRoom)
                {
                    Debug.Log("MatchStart disconnect for not in room");
                    this.isLocalConnectionDelay = true;
                    DisplayDisconnectInfo();
                    yield return new WaitForSecondsRealtime(0.5f);
                    this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                    yield break;
                }
            }

            // Example: baseline 10, counter now 13, so the check fails. The baseline moves to 13,
            // and another three resends are needed to fail again.
            if (PhotonNetwork.ResentReliableCommands - this.currentResentCommandsTimes >= 3)
            {
                Debug.Log("MatchStart disconnect for high resent commands number");
                this.currentResentCommandsTimes = PhotonNetwork.ResentReliableCommands;
                this.isLocalConnectionDelay = true;
                DisplayDisconnectInfo();
                yield return new WaitForSecondsRealtime(0.5f);
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            var response = new ResponseData<object>();
            yield return ApiRequst.GetInstance().CheckNet(response);

            if (response.Status != (int)ApiStatus.OK)
            {
                Debug.Log("MatchStart disconnect for web request fail");
                this.isLocalConnectionDelay = true;
                DisplayDisconnectInfo();
                yield return new WaitForSecondsRealtime(1f);
                this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                yield break;
            }

            if (this.processState >= MatchProcessState.OpponentMatched)
            {
                if (!PhotonNetwork.InRoom)
                {
                    Debug.Log("MatchStart disconnect for not in room after request");
                    this.isLocalConnectionDelay = true;
                    DisplayDisconnectInfo();
                    yield return new WaitForSecondsRealtime(0.5f);
                    this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
                    yield break;
                }
            }

            // connection normal
            if (this.IsBothBattlePreloadFinished())
            {
                if (ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red)
                {
                    ChessBattleScene.MainController.GetInstance().battleMenu.ResumeRedRoundTimer();
                }
            }
            if (
                pvpInfoMenu.IsActive() 
                && pvpInfoMenu.GetCurrentMode() == ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect
            )
            {
                Debug.Log("MatchStart connect event 001");
                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Deactive();
            }
            if (this.isLocalConnectionDelay)
            {
                this.isLocalConnectionDelay = false;
                yield return new WaitForSecondsRealtime(1f);
            }
            else
            {
                this.isLocalConnectionDelay = false;
                yield return new WaitForSecondsRealtime(5f);
            }
            this.checkNetCoroutine = StartCoroutine(CheckLocalConnection());
        }

        /// <summary>
        /// Starts the emoji-polling chain unless one is already running.
        /// </summary>
        public void StartCheckOpponentEmoji()
        {
            if(this.checkOpponentEmojiCoroutine == null)
            {
                this.checkOpponentEmojiCoroutine = StartCoroutine(CheckOpponentEmoji());
            }
        }

        public void StopCheckOpponentEmoji()
        {
            if(this.checkOpponentEmojiCoroutine != null)
            {
                StopCoroutine(this.checkOpponentEmojiCoroutine);
                this.checkOpponentEmojiCoroutine = null;
            }
        }

        /// <summary>
        /// One link of the emoji-polling chain. It waits 3 seconds if the opponent's object is
        /// missing, and 1 second if the option is outside 1 to 6. A valid emoji is shown only if
        /// its stamp is more than 3 past the last one shown; after showing one, it waits 3 seconds.
        /// </summary>
        public IEnumerator CheckOpponentEmoji()
        {
            MatchPlayerEmoji emoji = GetOpponentMatchPlayerEmoji();

            if (emoji == null)
            {
                yield return new WaitForSecondsRealtime(3.0f);
                this.checkOpponentEmojiCoroutine = StartCoroutine(CheckOpponentEmoji());
                yield break;
            }

            if (emoji.optionId < 1 || emoji.optionId > 6)
            {
                yield return new WaitForSecondsRealtime(1.0f);
                this.checkOpponentEmojiCoroutine = StartCoroutine(CheckOpponentEmoji());
                yield break;
            }

            EmojiMenu emojiManager = MainController.GetInstance().battleMenu.GetEmojiMenu();

            // The opponent's fields keep their last emoji until they send another, so comparing
            // stamps stops the same emoji from being shown on every poll. Example: last 40, new
            // 44, so it is shown and last becomes 44; a new stamp of 43 is skipped.
            if (emoji.time - lastOpponentEmojiTime > 3)
            {
                lastOpponentEmojiTime = emoji.time;
                emojiManager.ShowRedEmojiEffectToKing(emoji.optionId, emoji.randomOffset);

                yield return new WaitForSecondsRealtime(3.0f);

                this.checkOpponentEmojiCoroutine = StartCoroutine(CheckOpponentEmoji());
                yield break;
            }

            yield return new WaitForSecondsRealtime(1.0f);
            this.checkOpponentEmojiCoroutine = StartCoroutine(CheckOpponentEmoji());
            yield break;
        }

        /// <summary>
        /// Starts the wait-match timer at the given second count unless one is already running.
        /// </summary>
        public void StartCheckWaitMatch(int waitTime)
        {
            if(this.checkWaitMatchCoroutine == null)
            {
                this.checkWaitMatchCoroutine = StartCoroutine(CheckWaitMatch(waitTime));
            }
        }

        public void StopCheckWaitMatch()
        {
            if(this.checkWaitMatchCoroutine != null)
            {
                StopCoroutine(this.checkWaitMatchCoroutine);
                this.checkWaitMatchCoroutine = null;
            }
        }

        /// <summary>
        /// Counts one second per link toward a 30-second limit. While a connection delay is active,
        /// the count does not advance. From OnCreatedRoom it starts at 0, so the fallback to a fake
        /// opponent comes after 30 seconds without delay, unless an arriving opponent stops the
        /// chain first.
        /// </summary>
        public IEnumerator CheckWaitMatch(int time)
        {
            if (this.isLocalConnectionDelay)
            {
                yield return new WaitForSecondsRealtime(1f);
                this.checkWaitMatchCoroutine = StartCoroutine(CheckWaitMatch(time));
                yield break;
            }

            if (time >= 30)
            {
                GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;
                // The search is about to be replaced by a fake battle, so the cancel button is
                // hidden first.
                preLoadMenu.GetComponent<PreLoadMenu>().CloseCancelFindPvPMatchButton();
                CancelMatchAndStartWithFakePvP();
                yield break;
            }
            
            time ++;

            yield return new WaitForSecondsRealtime(1f);
            this.checkWaitMatchCoroutine = StartCoroutine(CheckWaitMatch(time));
        }
    }
}
