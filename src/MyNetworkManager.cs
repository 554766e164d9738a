/*
 * Runs peer-to-peer PvP matchmaking and the pre-battle handshake on top of Unity's NetworkManager
 * and matchmaker. StartMatch lists rooms in a mode-specific domain. StartMatchFromList then either
 * joins a suitable one-member room as client or creates a two-player room as server, and failures
 * at most stages funnel into RestartMatch, which calls CancelMatch and then schedules
 * StartMatchWithDelay. Once both Player objects exist, CheckAndBattle starts BattlePvP, which
 * exchanges player data through Rpc calls on the server side or Cmd calls on the client side,
 * waits on flags in each Player, seeds Random from both players and starts the battle preload. A
 * repeating network probe keeps localNetConnectionStatus current; the wait coroutines pause while
 * it is false, and the disconnect callbacks return early.
 */
using Common.Api;
using Common.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using Common;
using Common.Datacache;
using UnityEngine.SceneManagement;
using Common.Loading;
using Base;

/// <summary>
/// GetInstance returns whichever instance FindObjectOfType finds, and all matchmaking and handshake
/// state lives in the fields below, most of it reset by ResetProperty at each StartMatch.
/// </summary>
public class MyNetworkManager : NetworkManager
{
    /// <summary>
    /// True while no matching is in progress; it starts true so a CancelMatch before any StartMatch
    /// does nothing, and StartMatch clears it after ResetProperty has set it back to true.
    /// </summary>
    private bool stopMatch = true;
    /// <summary>
    /// Set by StartMatchFromList: true when this side creates the room, false when it joins one. It
    /// picks Rpc versus Cmd calls, the local team (Blue when true, Red when false) and whether
    /// CheckAndBattle waits for the player count.
    /// </summary>
    public bool isServerSide;
    /// <summary>
    /// Set by CheckAndBattle; CheckIsMatched stops polling once it is true, and the recovery branch
    /// of CheckNetConnection reads it.
    /// </summary>
    public bool isMatched;
    /// <summary>
    /// Set at the end of BattlePvP just before the preload starts; the disconnect callbacks use it
    /// to choose between restarting matching and reporting a disconnect.
    /// </summary>
    public bool isLocalStartPreloadBattleScene;
    /// <summary>
    /// Only reset in this class; CheckNetConnection and the disconnect callbacks read it to tell a
    /// drop after both battle scenes loaded from one during setup.
    /// </summary>
    public bool isBothSideBattleSceneLoaded;
    public bool isStartRound; //红队开始操作标志，用于处理网络检测指示器

    /// <summary>
    /// Result of the latest probe in CheckNetConnection; every wait coroutine idles while it is
    /// false, and the disconnect callbacks return early.
    /// </summary>
    private bool localNetConnectionStatus = true;
    /// <summary>
    /// Set by SetGameOver; once true, both disconnect callbacks ignore any later drop.
    /// </summary>
    private bool isGameOver;


    private bool stopCheckNet; //是否停止检查网络连接

    /// <summary>
    /// Holds networkId strings that StartMatchFromList compares against; AutoFindMatch replaces it
    /// with an empty list, while RestartMatch keeps it.
    /// </summary>
    private List<string> failMatchHostName = new List<string>(); //连接失败的client 不再匹配
    /// <summary>
    /// Filled by OnMatchJoined on success, so a later listing after a restart does not rejoin the
    /// same room; emptied only by AutoFindMatch.
    /// </summary>
    private List<string> alreadyMatchHostName = new List<string>(); //已匹配的client 不再匹配
    /// <summary>
    /// Emptied by ClearAllHosts, replaced by ResetProperty, and appended to by OnMatchCreate.
    /// </summary>
    private List<int> hostIDs = new List<int>(); //server host id list
    /// <summary>
    /// Stored by JoinMatch so OnMatchJoined can name the room when the join fails.
    /// </summary>
    private NetworkID joiningNetId; //正在加入的房间

    /// <summary>
    /// Consecutive failed probes; zero means the last probe succeeded, so only the first failure in
    /// a row opens the indicator and only the first success after failures runs recovery.
    /// </summary>
    private int netConnectFailTimes; //网络连接失败次数

    /// <summary>
    /// Kept by CheckNet so StopCheckNet can stop the probe loop; the loop continues by yielding its
    /// own enumerator rather than a new StartCoroutine, so this is the only handle.
    /// </summary>
    Coroutine lastCheckNetRoutine; //上一个检查网络的操作协程

    public bool IsStopMatch()
    {
        return stopMatch;
    }

    public bool IsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// Returns the matching and battle flags to their idle values, including stopMatch back to
    /// true, which StartMatch then clears. The skip lists and joiningNetId are left as they are.
    /// </summary>
    public void ResetProperty()//重置成员属性
    {
        isServerSide = false;
        isMatched = false;
        isLocalStartPreloadBattleScene = false;
        isBothSideBattleSceneLoaded = false;
        isStartRound = false;
        isGameOver = false;
        stopMatch = true;
        stopCheckNet = false;
        localNetConnectionStatus = true;
        netConnectFailTimes = 0;
        hostIDs = new List<int>();
        lastCheckNetRoutine = null;
    }

    /// <summary>
    /// Searches the scene on each call rather than caching a reference; returns null when no
    /// instance is present.
    /// </summary>
    public static MyNetworkManager GetInstance()
    {
        return FindObjectOfType<MyNetworkManager>();
    }

    //检查网络连接，若检查到网络连接状态有变化，则通知服务器
    public IEnumerator CheckNetConnection()
    {
        // StopCheckNet sets this flag, so a round that reaches this point after it ends here.
        if (stopCheckNet)
        {
            yield break;
        }

        // ApiRequst fills this response during the yielded request, and its Status is then
        // compared with ApiStatus.OK.
        ResponseData<object> response = new ResponseData<object>();
        yield return ApiRequst.GetInstance().CheckNet(response);

        // A failed probe marks the local link down. Only the first failure in a row pauses the red
        // timer during a red round and opens the wait panel, passing 10 to
        // StartWaitBlueTeamConnect; later failures only raise the count.
        if (response.Status != (int)ApiStatus.OK)
        {
            Debug.Log("netConnectFailTimes " + netConnectFailTimes);
            localNetConnectionStatus = false;
            if (netConnectFailTimes == 0)
            {
                //显示网络连接已断开指示器
                if (isStartRound && ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red)
                {
                    ChessBattleScene.MainController.GetInstance().battleMenu.StopRedRoundTimer(); //暂停红方倒计时
                }
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Active();
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitBlueTeamConnect);
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.ZoomIn();
                ChessBattleScene.MainController.GetInstance().pvpInfoMenu.StartWaitBlueTeamConnect(10);
            }
            netConnectFailTimes++;
        }
        else
        {
            localNetConnectionStatus = true;
            // First success after one or more failures: the counter resets and one branch runs by
            // how far matching had got. The matchSize count, then the isMatched and scene-loaded
            // flags, pick between closing the panel, showing a battle or init disconnect mode, or
            // starting over.
            if (netConnectFailTimes != 0) //网络状态恢复
            {
                netConnectFailTimes = 0;

                //网络恢复正常后
                if (GetPlayerNumberInMatch() == matchSize) //玩家匹配成功
                {
                    //关闭等待对方连接指示器
                    if(ChessBattleScene.MainController.GetInstance().pvpInfoMenu.IsActive())
                    {
                        ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Deactive();
                    }
                    if (isStartRound && ChessBattleScene.MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red)
                    {
                        ChessBattleScene.MainController.GetInstance().battleMenu.ResumeRedRoundTimer(); //恢复红方倒计时
                    }
                }
                //如果已经匹配成功且已经进入战斗场景
                else if (isMatched && isBothSideBattleSceneLoaded)
                {
                    //显示等待玩家恢复网络连接指示器
                    ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.BlueTeamDisconnectInBattle);
                }
                //如果已经进入战斗场景
                else if (isMatched && !isBothSideBattleSceneLoaded)
                {
                    //显示等待玩家恢复网络连接指示器
                    ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.BlueTeamDisconnectInInit);
                }
                else
                {
                    // Not yet matched, so the old session is dropped and matching starts over
                    // before any open panel is closed.
                    RestartMatch(); //重新开始匹配
                    if (ChessBattleScene.MainController.GetInstance().pvpInfoMenu.IsActive())
                    {
                        ChessBattleScene.MainController.GetInstance().pvpInfoMenu.Deactive();
                    }
                }
            }
        }

        // The probe period is 3.5 seconds of real time, unaffected by Time.timeScale. The next
        // round runs by yielding this same method again, so the loop keeps going until
        // stopCheckNet is set or the coroutine is stopped.
        yield return new WaitForSecondsRealtime(3.5f);
        yield return CheckNetConnection();
    }

    public bool GetLocalConnectionStatus()
    {
        return localNetConnectionStatus;
    }

    /// <summary>
    /// Clears the stop flag before starting, so a loop stopped by StopCheckNet can run again.
    /// </summary>
    public void CheckNet()//启动检查网络连接
    {
        stopCheckNet = false;
        Debug.Log("CheckNet");
        lastCheckNetRoutine = StartCoroutine(CheckNetConnection());
    }

    /// <summary>
    /// Counts down in one-second real-time steps and restarts matching if isMatched is still false
    /// when times reaches zero. Example: OnMatchJoined passes 10, so checks run at 0, 1 … 10
    /// seconds and RestartMatch fires at about 10 seconds unless CheckAndBattle set isMatched
    /// first. times must be a non-negative whole number for the countdown to hit zero exactly.
    /// </summary>
    public IEnumerator CheckIsMatched(float times) //轮询检查是否匹配端对端
    {
        if (isMatched)
        {
            yield break;
        }

        if (times == 0)
        {
            RestartMatch();
            yield break;
        }

        times--;
        yield return new WaitForSecondsRealtime(1f);
        yield return CheckIsMatched(times);
    }

    /// <summary>
    /// The flag ends a round that has not yet probed; StopCoroutine ends the running chain now. The
    /// handle is not cleared here.
    /// </summary>
    public void StopCheckNet() //停止检查网络连接
    {
        stopCheckNet = true;
        if(lastCheckNetRoutine != null)
        {
            Debug.Log("stop CheckNet");
            StopCoroutine(lastCheckNetRoutine);
        }
    }

    /// <summary>
    /// Fresh skip lists make every listed room eligible again, unlike RestartMatch, which keeps
    /// them. The delayed start runs on MainController and is started after CancelMatch, so that
    /// call's StopAllCoroutines cannot end it.
    /// </summary>
    public void AutoFindMatch() //自动寻找匹配
    {
        alreadyMatchHostName = new List<string>();
        failMatchHostName = new List<string>();
        CancelMatch();
        if (NetworkTransport.IsStarted)
        {
            Debug.Log("NetworkTransport Shutdown");
            NetworkTransport.Shutdown();
        }
        ChessBattleScene.MainController.GetInstance().StartCoroutine(StartMatchWithDelay());
    }

    /// <summary>
    /// Shuts the transport down if it is running and waits until it reports stopped, plus half a
    /// second, before StartMatch. It then shows the button that lets the player cancel the search.
    /// </summary>
    public IEnumerator StartMatchWithDelay()
    {
        if(matchMaker!=null)
        {
            Debug.Log("matchmaker activity " + matchMaker.isActiveAndEnabled);
        }
        else
        {
            Debug.Log("matchmaker null");
        }
       
        if (NetworkTransport.IsStarted)
        {
            Debug.Log("NetworkTransport IsStarted");
            NetworkTransport.Shutdown();
        }
        else
        {
            Debug.Log("NetworkTransport Shutdown");
        }
        yield return new WaitUntil(() => !NetworkTransport.IsStarted);
        yield return ChessBattleScene.MainController.GetInstance().Wait(0.5f);
        StartMatch();
        GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;
        preLoadMenu.GetComponent<PreLoadMenu>().ShowCancelFindPvPMatchButton();
    }

    /// <summary>
    /// Order matters: ResetProperty sets stopMatch to true, so the flag is cleared after it, and
    /// the network probe starts before the matchmaker. The domain keeps casual and scored players
    /// in separate room lists, and the first assignment is replaced in both branches.
    /// </summary>
    public void StartMatch() //启动匹配
    {
        Debug.Log("StartMatch");
        ResetProperty();
        stopMatch = false;
        ClearAllHosts();
        // The player's Elo goes with the list request and is compared with each room's average in
        // StartMatchFromList.
        int curScore = DatacacheController.GetInstance().GetUserElo();
        CheckNet();
        base.StartMatchMaker(); //启动匹配器
        int requestDomain = Config.GetPvPCasualModeDomain();
        if (ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
        {
            requestDomain = Config.GetPvPCasualModeDomain();
        }
        else
        {
            requestDomain = Config.GetPvPScoreModeDomain();
        }
        // Requests page 0 with up to 50 rooms, no name filter and private rooms filtered out;
        // StartMatchFromList receives the result.
        base.matchMaker.ListMatches(0, 50, "", true, curScore, requestDomain, StartMatchFromList); //列出房间列表
    }

    /// <summary>
    /// Joins the first listed room that passes every filter and returns; when none passes, this
    /// side becomes the server and creates a room. A failed listing restarts matching.
    /// </summary>
    public void StartMatchFromList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)//匹配列表
    {
        if(!success)
        {
            Debug.LogError("StartMatchFromList error");
            RestartMatch();
            return;
        }
        Debug.Log("StartMatchFromList");
        int curScore = DatacacheController.GetInstance().GetUserElo();
        Debug.Log("matches.Count " + matches.Count);
        for (int i = 0; i < matches.Count; i++)
        {
            if (matches[i].currentSize != 1) continue; //只加入恰有一名成员的房间
            // In scored mode the room's average Elo must be within maxEloGap of the player's: 50,
            // widened to 100 below 200. Example: score 150 against a room averaging 240 is a gap
            // of 90, accepted; against 260 it is 110, skipped. Score 300 against 360 is a gap of
            // 60, skipped.
            if (!ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
            {
                int maxEloGap = 50;
                if (curScore < 200)
                {
                    maxEloGap = 100;
                }
                if (Mathf.Abs(matches[i].averageEloScore - curScore) > maxEloGap) continue;
            }

            // Rooms are compared by networkId string; a room found in either the failed list or
            // the already-joined list is passed over.
            bool isAlreadyFail = false;
            for (int j = 0; j < failMatchHostName.Count; j++) //若是已匹配失败过的
            {
                if (matches[i].networkId.ToString() == failMatchHostName[j])
                {
                    isAlreadyFail = true;
                    break;
                }
            }
            if (isAlreadyFail)
            {
                continue;
            }

            bool isAlreadyMatch = false;
            for (int j = 0; j < alreadyMatchHostName.Count; j++) //若是已匹配过的
            {
                if (matches[i].networkId.ToString() == alreadyMatchHostName[j])
                {
                    isAlreadyMatch = true;
                    break;
                }
            }
            if (isAlreadyMatch)
            {
                continue;
            }
            
            NetworkID netId = matches[i].networkId;
            // Set before the join so the callbacks that follow it treat this side as the client.
            isServerSide = false;
            JoinMatch(netId); //匹配房间
            return;
        }
        // No room fit, so this side hosts; the flag makes CheckAndBattle wait until matchSize
        // Player objects exist.
        isServerSide = true;
        CreateMatch(); //创建房间
    }

    /// <summary>
    /// Opens a public two-player room named from the nickname, tagged with the player's Elo and the
    /// same mode domain used for listing; OnMatchCreate receives the result.
    /// </summary>
    public void CreateMatch() //创建房间
    {
        string roomName = "room" + DatacacheController.GetInstance().GetUserNickName();
        int curScore = DatacacheController.GetInstance().GetUserElo();
        int requestDomain = Config.GetPvPCasualModeDomain();
        if (ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
        {
            requestDomain = Config.GetPvPCasualModeDomain();
        }
        else
        {
            requestDomain = Config.GetPvPScoreModeDomain();
        }
        base.matchMaker.CreateMatch(roomName, 2, true, "", "", "", curScore, requestDomain, OnMatchCreate); //创建房间
    }

    /// <summary>
    /// On success the server listens on the match, the host starts so this side is both server and
    /// local client, and an entry is appended to hostIDs; a failure restarts matching.
    /// </summary>
    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log ("OnMatchCreate");
            NetworkServer.Listen (matchInfo, 9000);
            StartHost (matchInfo);
            hostIDs.Add(hostIDs.Count - 1);
        }
        else
        {
            RestartMatch();
        }
    }

    /// <summary>
    /// Joins with an empty password and addresses, sending the player's Elo and mode domain.
    /// joiningNetId is stored first because a failed callback carries no match info.
    /// </summary>
    public void JoinMatch(NetworkID netId)//加入房间
    {
        int curScore = DatacacheController.GetInstance().GetUserElo();
        int requestDomain = Config.GetPvPCasualModeDomain();
        if (ChessBattleScene.DataController.GetInstance().IsPvPCasualMode())
        {
            requestDomain = Config.GetPvPCasualModeDomain();
        }
        else
        {
            requestDomain = Config.GetPvPScoreModeDomain();
        }
        joiningNetId = netId;
        base.matchMaker.JoinMatch(netId, "", "", "", curScore, requestDomain, OnMatchJoined);
    }

    /// <summary>
    /// Records the room so later listings skip it, starts the client and gives CheckAndBattle 10
    /// one-second checks through CheckIsMatched before matching restarts. The check runs on
    /// MainController, so CancelMatch ends it along with the rest.
    /// </summary>
    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log ("OnMatchJoined");

            alreadyMatchHostName.Add(matchInfo.networkId.ToString()); //添加已匹配过的host到列表
            base.StartClient (matchInfo);
            ChessBattleScene.MainController.GetInstance().StartCoroutine(CheckIsMatched(10)); //允许10秒的匹配等待时间
        }
        else
        {
            Debug.LogError("OnMatchJoined fail with name " + joiningNetId.ToString());
            // A failed join brings no matchInfo, so the room is named by the id JoinMatch asked
            // for. This is the room that later listings skip.
            failMatchHostName.Add(joiningNetId.ToString()); //若匹配失败，则将host添加到失败名单，防止重匹配
            RestartMatch();
        }
    }

    /// <summary>
    /// CancelMatch runs first because it stops every coroutine on MainController and on this
    /// component; starting StartMatchWithDelay after it keeps the new attempt alive.
    /// </summary>
    public void RestartMatch() //重新开始匹配
    {
        Debug.Log("RestartMatch");
        CancelMatch();
        ChessBattleScene.MainController.GetInstance().StartCoroutine(StartMatchWithDelay());
    }

    /// <summary>
    /// The stopMatch guard turns repeated calls into no-ops until StartMatch runs again. Stopping
    /// both components' coroutines also ends the probe loop, CheckIsMatched, BattlePvP with its
    /// nested waits, and the preload BattlePvP started here.
    /// </summary>
    public void CancelMatch() //取消匹配
    {
        if(stopMatch)
        {
            return;
        }
        Debug.Log("CancelMatch");
        stopMatch = true;

        StopCheckNet();
        base.StopClient ();
        base.StopHost ();
        base.StopServer ();
        base.StopMatchMaker ();

        ChessBattleScene.MainController.GetInstance().StopAllCoroutines();
        StopAllCoroutines();
    }

    /// <summary>
    /// Only logs, and only on the server side; the base implementation is not called.
    /// </summary>
    public override void OnServerConnect(NetworkConnection connection)
    {
        if(!isServerSide)
        {
            return;
        }

        Debug.Log("OnServerConnect");
    }

    /// <summary>
    /// The base call creates the player object for the connection; CheckAndBattle then starts the
    /// battle once the Player count equals matchSize.
    /// </summary>
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        Debug.Log("OnServerAddPlayer");

        base.OnServerAddPlayer (conn, playerControllerId);
        Debug.Log("GetPlayerNumberInMatch () " + GetPlayerNumberInMatch ());
        CheckAndBattle();
    }

    /// <summary>
    /// Marks the connection ready and asks the server for a player with controller id 0, then runs
    /// CheckAndBattle, which on the joining side starts the battle at once.
    /// </summary>
    public override void OnClientConnect(NetworkConnection connection)
    {
        Debug.Log("OnClientConnect");

        ClientScene.Ready (connection);
        ClientScene.AddPlayer (connection, 0);
        CheckAndBattle();
    }

    /// <summary>
    /// Builds the local player's profile and lineup from cached game data and sends it to the other
    /// side: the server side through Rpc calls, the client side through Cmd calls. Returns without
    /// sending when no local Player object exists.
    /// </summary>
    public void InitLocalPlayerData()
    {
        Player localPlayer = GetLocalPlayer();
        if (localPlayer == null)
        {
            Debug.Log("null localPlayer");
            return;
        }
        Debug.Log("init client side localPlayer");

        UserData tempUser = new UserData();
        tempUser.name = DatacacheController.GetInstance().gameData.user.name;
        tempUser.level = DatacacheController.GetInstance().gameData.user.level;
        tempUser.score = DatacacheController.GetInstance().gameData.user.score;

        List<PlayerElfData> tempDataList = new List<PlayerElfData>();
        List<ElfData> allElfList = DatacacheController.GetInstance().gameData.allElf.allElfData;
        int[] elfPlayList = DatacacheController.GetInstance().gameData.preference.elfPlayList;
        // Lookup by typeId, where a duplicate typeId keeps the last entry; every id in elfPlayList
        // other than -1 must be a key, or the lookup below throws.
        Dictionary<int, ElfData> elfTypeDictionary = new Dictionary<int, ElfData>();
        for (int i = 0; i < allElfList.Count; i++)
        {
            int tempTypeId = allElfList[i].typeId;
            elfTypeDictionary[tempTypeId] = allElfList[i];
        }

        Team currentTeam = Team.Blue;
        if(!isServerSide)
        {
            currentTeam = Team.Red;
        }

        // Slot -1 becomes a null entry so slot positions are kept, and after the loop a fixed
        // entry with an empty name and typeId 0 is appended. Only the first four entries are sent,
        // so elfPlayList needs at least three slots; with exactly three, the appended entry is
        // sent as the fourth.
        for (int i = 0; i < elfPlayList.Length; i++)
        {
            int tempElfTypeId = elfPlayList[i];
            if(tempElfTypeId == -1)
            {
                tempDataList.Add(null);
                continue;
            }
            ElfData tempElfData = elfTypeDictionary[tempElfTypeId];
            PlayerElfData tempPlayerElfData = new PlayerElfData();
            tempPlayerElfData.name = tempElfData.name;
            tempPlayerElfData.typeId = tempElfData.typeId;
            tempDataList.Add(tempPlayerElfData);
        }
        PlayerElfData tempEggData = new PlayerElfData();
        tempEggData.name = "";
        tempEggData.typeId = 0;
        tempDataList.Add(tempEggData);

        // Integer Random.Range excludes its max, giving 501 to 1500; BattlePvP sums both players'
        // values into the shared seed.
        int tempXCode = Random.Range(501, 1501);
        if (isServerSide)
        {
            Debug.Log("rpc init player");
            localPlayer.CallRpcInitPlayer(tempUser, tempXCode);
            localPlayer.CallRpcInitPlayElf(tempDataList[0], tempDataList[1], tempDataList[2], tempDataList[3]);
            localPlayer.CallRpcInitPlayFinish();
        }
        else
        {
            Debug.Log("cmd init player");
            localPlayer.CallCmdInitPlayer(tempUser, tempXCode);
            localPlayer.CallCmdInitPlayElf(tempDataList[0], tempDataList[1], tempDataList[2], tempDataList[3]);
            localPlayer.CallCmdInitPlayFinish();
        }
    }

    /// <summary>
    /// Forwards one battle action, its elf index, action id and coordinates, with the same Rpc or
    /// Cmd split by side; a local Player object must exist.
    /// </summary>
    public void SentOperation(int elfIndex, int actionId, int x, int y)
    {
        Player localPlayer = GetLocalPlayer();
        if (isServerSide)
        {
            localPlayer.CallRpcOperation(elfIndex, actionId, x, y);
        }
        else
        {
            localPlayer.CallCmdOperation(elfIndex, actionId, x, y);
        }
    }

    /// <summary>
    /// The server side needs the Player count to reach matchSize, while the client side starts as
    /// soon as it is called. Either way isMatched is set, which ends CheckIsMatched, the cancel
    /// button closes, and BattlePvP starts on this component.
    /// </summary>
    public void CheckAndBattle() //检查匹配完成情况
    {
        if (isServerSide && GetPlayerNumberInMatch() == matchSize)
        {
            isMatched = true;
            GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;
            preLoadMenu.GetComponent<PreLoadMenu>().CloseCancelFindPvPMatchButton();
            StartCoroutine(BattlePvP());  //创建玩家信息并开始匹配               
        }
        else if(!isServerSide)
        {
            isMatched = true;
            GameObject preLoadMenu = ChessBattleScene.MainController.GetInstance().preLoadMenu;
            preLoadMenu.GetComponent<PreLoadMenu>().CloseCancelFindPvPMatchButton();
            StartCoroutine(BattlePvP());
        }
    }

    //可能会死循环等待
    public IEnumerator WhenBothPlayerObjectReady()//等待玩家对象初始化完成
    {
        // The 5-second limit counts frame time only while the link is up, since the offline branch
        // continues before adding to waitTime. Past the limit with no info panel open, matching
        // restarts; with the panel open the loop keeps waiting.
        int maxWaitTime = 5;
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            // Done when both a local and a non-local Player object exist; the panel is closed only
            // if the local link is up.
            if (GetLocalPlayer() != null && GetEnemyPlayer() != null)
            {
                if(pvpInfoMenu.IsActive() && localNetConnectionStatus)
                {
                    pvpInfoMenu.Deactive();
                }
                break;
            }
            else
            {
                if(!localNetConnectionStatus)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                    continue;
                }

                waitTime += Time.deltaTime;
                if(waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
                {
                    Debug.LogError("init local player delay");
                    RestartMatch();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Uses the same timeout rule, then checks each frame until the Player count equals matchSize
    /// and every player reports isInitFinish.
    /// </summary>
    public IEnumerator WhenBothPlayerInitFinished()//等待玩家完成初始化
    {
        int maxWaitTime = 5;
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.deltaTime;
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("init both side player delay");
                RestartMatch();
                yield break;
            }

            List<Player> players = GetAllPlayer();
            if (players.Count != matchSize)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            bool finish = true;
            for (int i = 0; i < players.Count; i++)
            {
                if (!players[i].isInitFinish)
                {
                    finish = false;
                    break;
                }
            }
            if (!finish)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Same pattern as the init wait, but on isBattleDataRecord, the flag BattlePvP waits on after
    /// sending RecordBattleDataOver.
    /// </summary>
    public IEnumerator WhenBothPlayerRecordBattleData()//等待玩家给出加载完成标志
    {
        int maxWaitTime = 5;
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.deltaTime;
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("record both side battle data delay");
                RestartMatch();
                yield break;
            }

            List<Player> players = GetAllPlayer();
            if (players.Count != matchSize)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            bool finish = true;
            for (int i = 0; i < players.Count; i++)
            {
                if (!players[i].isBattleDataRecord)
                {
                    finish = false;
                    break;
                }
            }
            if (!finish)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Unlike the setup waits, a timeout here does not restart matching: it opens the panel in the
    /// red-connect mode and keeps polling until the enemy reports isBattlePreloadFinish. The open
    /// panel stops the timeout block from rerunning every frame.
    /// </summary>
    public IEnumerator WhenEnemyBattlePreloadFinished(int maxWaitTime)
    {
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.deltaTime;
            
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("enemy battle scene preload time out");
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                pvpInfoMenu.StartWaitRedTeamConnect(10);
                pvpInfoMenu.ZoomIn();
            }

            Player enemy = GetEnemyPlayer();
            if (enemy == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (!enemy.isBattlePreloadFinish)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Waits for the enemy's op to exist and report isFinished. This timer adds unscaled frame
    /// time, so Time.timeScale does not stretch the timeout, and a timeout opens the red-operation
    /// panel with 15 passed in.
    /// </summary>
    public IEnumerator WhenEnemySentOpCommandFinished(int maxWaitTime)
    {
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.unscaledDeltaTime;
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("enemy operation time out");
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamOperation);
                pvpInfoMenu.StartWaitRedTeamOperation(15);
                pvpInfoMenu.ZoomIn();
            }
            Player enemy = GetEnemyPlayer();
            if (enemy == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if(enemy.op == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (!enemy.op.isFinished)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Same shape, waiting for the enemy's launchOpOver; a timeout shows the red-connect panel and
    /// keeps polling.
    /// </summary>
    public IEnumerator WhenEnemyLaunchOpFinished(int maxWaitTime)
    {
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.deltaTime;
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("enemy launch operation time out");
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                pvpInfoMenu.StartWaitRedTeamConnect(10);
                pvpInfoMenu.ZoomIn();
            }

            Player enemy = GetEnemyPlayer();
            if (enemy == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (!enemy.launchOpOver)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Waits until the enemy's op carries actionId -1; a timeout shows the red-connect panel and
    /// keeps polling.
    /// </summary>
    public IEnumerator WhenEnemyResetOpCommand(int maxWaitTime)
    {
        float waitTime = 0;
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        while (true)
        {
            if (!localNetConnectionStatus)
            {
                yield return new WaitForSecondsRealtime(0.3f);
                continue;
            }

            waitTime += Time.deltaTime;
            if (waitTime > maxWaitTime && !pvpInfoMenu.IsActive())
            {
                Debug.LogError("enemy reset operation tag time out");
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.WaitRedTeamConnect);
                pvpInfoMenu.StartWaitRedTeamConnect(10);
                pvpInfoMenu.ZoomIn();
            }
            Player enemy = GetEnemyPlayer();
            if (enemy == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            // enemy.op is read here without the null check used in the operation wait, and
            // actionId -1 means the enemy has reset its operation.
            if (enemy.op.actionId != -1)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (pvpInfoMenu.IsActive() && localNetConnectionStatus)
            {
                pvpInfoMenu.Deactive();
            }
            break;
        }
    }

    /// <summary>
    /// Runs the handshake in order: both Player objects exist, local data is sent, both sides
    /// finish init, the red lineup is checked, the record flag is sent and awaited from both, then
    /// a shared seed is set and the preload starts. A wait that times out calls RestartMatch before
    /// ending.
    /// </summary>
    public IEnumerator BattlePvP() //开始PvP
    {
        yield return WhenBothPlayerObjectReady(); //等待玩家对象初始化完成
        InitLocalPlayerData();
        yield return WhenBothPlayerInitFinished(); // 等待玩家完成初始化

        //开始战斗流程
        Debug.Log("init battle data");

        //collect random data
        List<Player> players = GetAllPlayer();
        //判断红队队伍精灵是否合法
        if (!CheckRedTeamElfDataIsValid())
        {
            Debug.Log("opponent invalid");
            RestartMatch();
            yield break;
        }

        // The record flag is sent only after the red lineup passes the check, so a side that
        // rejects its opponent restarts without marking its data recorded.
        if (isServerSide)
        {
            GetLocalPlayer().CallRpcRecordBattleDataOver();
        }
        else
        {
            GetLocalPlayer().CallCmdRecordBattleDataOver();
        }

        yield return WhenBothPlayerRecordBattleData(); //等待玩家给出加载完成标志

        //确定公共随机数种子
        int seed = 0;
        // Both sides sum the same xCode values and so get the same seed. Example: xCodes 700 and
        // 1200 give 1900; two players drawn from 501 to 1500 give a sum from 1002 to 3000. players
        // was read before the record wait.
        for (int i = 0; i < players.Count; i++)
        {
            seed += players[i].xCode;
            Debug.Log("player " + i + " xCode " + players[i].xCode);
        }

        // A zero sum means no xCode arrived, so both teams' Elo values are added instead.
        if (seed == 0) //如果远端没数据
        {
            int blueTeamElo = ChessBattleScene.DataController.GetInstance().GetBlueTeamElo();
            int redTeamElo = ChessBattleScene.DataController.GetInstance().GetRedTeamElo();
            seed = blueTeamElo + redTeamElo;
        }

        Debug.Log("Random seed " + seed);
        // Resets UnityEngine.Random's global state to this seed.
        Random.InitState(seed);

        // Set before the preload so a disconnect from here on is reported instead of answered with
        // a rematch; Preload runs on this component, so CancelMatch stops it.
        isLocalStartPreloadBattleScene = true;
        Debug.Log("Battle");
        StartCoroutine(ChessBattleScene.MainController.GetInstance().Preload());
    }

    /// <summary>
    /// Ignores the drop when either side is already over; otherwise the base handling runs, and
    /// when the local link is itself down nothing more happens here. After preload began, all round
    /// timers stop and, once both battle scenes loaded, the session ends and the disconnect panel
    /// shows; before preload, matching restarts.
    /// </summary>
    public override void OnServerDisconnect(NetworkConnection connection)
    {
        Debug.Log("OnServerDisconnect");

        if(isGameOver)
        {
            return;
        }

        Player enemy = GetEnemyPlayer();
        if(enemy != null && enemy.isGameOver)
        {
            Debug.Log("enemy isGameOver");
            return;
        }

        base.OnServerDisconnect(connection);

        if(!localNetConnectionStatus)
        {
            return;
        }

        if (isLocalStartPreloadBattleScene)
        {
            //关闭所有回合倒计时
            ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();
            //服务器收到回调表示蓝方掉线
            //显示蓝方掉线指示器，显示红方胜利
            if (isBothSideBattleSceneLoaded)
            {
                ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
                CancelMatch();
                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.RedTeamDisconnectInBattle);
                pvpInfoMenu.ZoomIn();
            }
        }
        else
        {
            Debug.Log("client hostId " + connection.hostId);
            RestartMatch();
        }
    }

    /// <summary>
    /// Mirrors OnServerDisconnect for the client callback, with the same early returns and the same
    /// split on isLocalStartPreloadBattleScene and isBothSideBattleSceneLoaded.
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection connection)
    {
        Debug.Log("OnClientDisconnect");

        if (isGameOver)
        {
            return;
        }

        Player enemy = GetEnemyPlayer();
        if (enemy != null && enemy.isGameOver)
        {
            Debug.Log("enemy isGameOver");
            return;
        }

        base.OnClientDisconnect(connection);
        if (!localNetConnectionStatus)
        {
            return;
        }

        if (isLocalStartPreloadBattleScene)
        {
            //关闭所有回合倒计时
            ChessBattleScene.MainController.GetInstance().battleMenu.StopAllRoundTimer();
            //客户端收到回调表示红方掉线
            //显示红方掉线指示器，显示蓝方胜利
            if (isBothSideBattleSceneLoaded)
            {
                ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
                CancelMatch();
                pvpInfoMenu.StopWaitTimer();
                pvpInfoMenu.Active();
                pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.RedTeamDisconnectInBattle);
                pvpInfoMenu.ZoomIn();
            }
        }
        else
        {
            Debug.Log("client hostId " + connection.hostId);
            RestartMatch();
        }
    }

    //清空所有端口
    public void ClearAllHosts()
    {
        // Calls RemoveHost with each index from 0 to the list's length minus one; any exception
        // ends the loop quietly and the list is still emptied.
        try
        {
            for (int i = 0; i < hostIDs.Count; i++)
            {
                NetworkTransport.RemoveHost(i);
            }
        }
        catch
        {

        }
        hostIDs.Clear();
    }

    public override void OnDestroyMatch(bool success, string extendedInfo) //主要反映掉线后server匹配销毁信息，EOF
    {
        Debug.Log("OnDestroyMatch");
        base.OnDestroyMatch(success, extendedInfo);
    }

    /// <summary>
    /// Transport hosts are cleared after the base stop; CancelMatch's StopHost leads here.
    /// </summary>
    public override void OnStopHost()
    {
        Debug.Log("OnStopHost");
        base.OnStopHost();
        ClearAllHosts();
    }

    public override void OnStopServer()
    {
        Debug.Log("OnStopServer");
        base.OnStopServer();
    }

    /// <summary>
    /// Counts active Player objects in the scene; this is the number compared with matchSize, so
    /// any extra Player object changes it.
    /// </summary>
    public int GetPlayerNumberInMatch()
    {
        return FindObjectsOfType<Player>().Length;
    }

    /// <summary>
    /// Builds a new list on each call, in the order FindObjectsOfType returns.
    /// </summary>
    public List<Player> GetAllPlayer()
    {
        Player[] players = FindObjectsOfType<Player>();
        List<Player> result = new List<Player>();
        for (int i = 0; i < players.Length; i++)
        {
            GameObject playerObject = players[i].gameObject;
            result.Add(playerObject.GetComponent<Player>());
        }
        return result;
    }

    /// <summary>
    /// First Player flagged as local, or null before it spawns; the wait coroutines poll on that
    /// null.
    /// </summary>
    public Player GetLocalPlayer()
    {
        List<Player> allPlayer = GetAllPlayer();
        for (int i = 0; i < allPlayer.Count; i++)
        {
            if (allPlayer[i].isLocalPlayer)
            {
                return allPlayer[i];
            }
        }
        return null;
    }

    /// <summary>
    /// First Player not flagged as local; with two players this is the opponent, and null while
    /// only the local one exists.
    /// </summary>
    public Player GetEnemyPlayer()
    {
        List<Player> allPlayer = GetAllPlayer();
        for (int i = 0; i < allPlayer.Count; i++)
        {
            if (!allPlayer[i].isLocalPlayer)
            {
                return allPlayer[i];
            }
        }
        return null;
    }

    /// <summary>
    /// First Player whose isServer is set, or null when none is.
    /// </summary>
    public Player GetServerPlayer()
    {
        List<Player> allPlayer = GetAllPlayer();
        for (int i = 0; i < allPlayer.Count; i++)
        {
            if (allPlayer[i].isServer)
            {
                return allPlayer[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Read by IsGameOver and the disconnect callbacks, and cleared again by ResetProperty.
    /// </summary>
    public void SetGameOver()//游戏结束标志
    {
        isGameOver = true;
    }

    //显示红队玩家投降指示器
    public void ShowRedTeamSurrenderInfo()
    {
        ChessBattleScene.PvPInfoMenu.PvPInfoMenuController pvpInfoMenu = ChessBattleScene.MainController.GetInstance().pvpInfoMenu;
        pvpInfoMenu.Active();
        pvpInfoMenu.Refresh(ChessBattleScene.PvPInfoMenu.PvPInfoMode.RedTeamSurrender);
        pvpInfoMenu.ZoomIn();
    }

    /// <summary>
    /// Accepts only a red lineup whose total consume is 3 to 10 inclusive, with exactly 4 elves and
    /// exactly one king at index 3. Example: consume 10, 4 elves and the king at 3 passes; consume
    /// 11 or a king at 2 fails, and BattlePvP then restarts matching.
    /// </summary>
    public bool CheckRedTeamElfDataIsValid()//检查红队精灵阵容是否合法
    {
        int redTeamElfConsume = ChessBattleScene.DataController.GetInstance().GetRedTeamElfConsume();
        int redTeamElfNumber = ChessBattleScene.DataController.GetInstance().GetRedTeamElfNumber();
        int redTeamKingNumber = ChessBattleScene.DataController.GetInstance().GetRedTeamKingNumber();
        int redTeamKingIndex = ChessBattleScene.DataController.GetInstance().GetRedTeamKingIndex();
        Debug.Log("totalConsume " + redTeamElfConsume);
        Debug.Log("efl number " + redTeamElfNumber);
        Debug.Log("kingNumber " + redTeamKingNumber);
        Debug.Log("kingIndex " + redTeamKingIndex);
        if (redTeamElfConsume < 3 || redTeamElfConsume > 10 || redTeamElfNumber != 4)
        {
            return false;
        }
        if (redTeamKingNumber != 1 || redTeamKingIndex != 3) //首领在位置3
        {
            return false;
        }
        return true;
    }
}
