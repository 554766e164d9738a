/*
 * These tests drive online matches through shared helpers in a fixed order. ToStartScene logs a
 * prepared account in, Search or the friend menu starts a match, and JoinRemote or PhotonStandIn
 * adds the opponent. Place, Move and Opponent then trade turns, and Surrender or an opponent event
 * ends the game. The remote side is played by writing fields on the MatchPlayer,
 * MatchPlayerOperation and MatchPlayerEmoji components of PhotonStandIn.RemoteObject, which the
 * game reads frame by frame. Results are checked both on the server's Account object and in the
 * game's data cache after returning to the start scene.
 */
using System.Collections;
using System.Linq;
using Common.Api;
using Common.Datacache;
using Common.Network;
using ChessBattleScene.BattleMenu;
using GameServer;
using Host;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Online matches from the home menu's PvP button. Photon's stand-in has no other player online, so a search ends in
    /// the game's simulated opponent, waits, or meets the remote player a test puts in and plays itself.
    /// </summary>
    public class PvPTests : Game
    {
        /// <summary>
        /// Each property looks its singleton up again, so it follows scene loads and relaunches
        /// instead of holding stale objects.
        /// </summary>
        static ChessBattleScene.MainController Battle => ChessBattleScene.MainController.GetInstance();
        static MatchController Match => MatchController.GetInstance();
        static MatchPlayer Local => Match.GetLocalMatchPlayer();
        static MatchPlayer Remote => PhotonStandIn.RemoteObject.GetComponent<MatchPlayer>();
        static string TextOf(GameObject go) => go.GetComponent<Text>().text;
        static GameData Cache => DatacacheController.GetInstance().gameData;

        /// <summary>A returning player at home with the team 1, 5, 8 (cost 5).</summary>
        Account ToStartScene(int level = 1, int score = 0, System.Action<Account> setUp = null)
        {
            // The first launch creates the guest. Its server record is then edited into a
            // returning player, and the second launch logs that record in. setUp runs between the
            // two, so a test can add server data the login will read.
            LaunchToLoginMenu();
            var account = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            account.AcceptTerms = true; account.Name = "Ann"; account.Mail = "ann@mail.com"; account.Chapter = 1; account.Level = level; account.Score = score;
            setUp?.Invoke(account);
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            Player.Wait(3f);
            // The team is set in the cache after the start scene has loaded, so it is not taken
            // from the login data.
            DatacacheController.GetInstance().SetElfPlayList(1, 5, 8);
            return account;
        }

        /// <summary>
        /// The mode button is tapped before the battle button, so casual selects the casual mode
        /// button and otherwise the score mode button is used.
        /// </summary>
        static void Search(bool casual)
        {
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvPBattleButton");
            Player.Tap("StartScene.HomeMenu.PvPCheckMenu." + (casual ? "CasualModeButton" : "ScoreModeButton"));
            Player.Tap("StartScene.HomeMenu.PvPCheckMenu.BattleButton");
            Player.Wait(3f);
        }

        /// <summary>The remote player's line-up (1, elf02, 8 and the king); it answers every state check with 12.</summary>
        static void Fill(GameObject remoteObject, string name, int elf02 = 5)
        {
            var remote = remoteObject.GetComponent<MatchPlayer>();
            (remote.userName, remote.userLevel, remote.userScore, remote.xCode, remote.processState) = (name, 2, 10, 700, 12);
            (remote.elf01TypeId, remote.elf02TypeId, remote.elf03TypeId, remote.elf04TypeId) = (1, elf02, 8, 0);
        }

        /// <summary>The remote player enters the local player's room.</summary>
        static void JoinRemote(string name, string userId)
        {
            // AddRemotePlayer returns the remote's GameObject, which is filled before the wait, so
            // the game reads a complete line-up once it looks.
            Fill(PhotonStandIn.AddRemotePlayer(name, userId), name);
            Player.Wait(12f);
        }

        static void Surrender()
        {
            Player.Tap("ChessBattleScene.BattleMenu.SettingButton");
            Player.Tap("ChessBattleScene.SettingMenu.SurrenderButton");
            // The wait lets the surrender result be posted and the lose menu open before the
            // caller checks them.
            Player.Wait(3f);
        }

        static void TapShown<T>(System.Func<T, bool> which, string handler = "OnClicked") where T : Component
        {
            // Only components on shown objects count. The tap then uses the first match's position
            // in that shown list, together with the handler name.
            var shown = Object.FindObjectsOfType<T>().Where(c => EngineHost.IsShown(c.gameObject)).ToList();
            Player.Tap(typeof(T).FullName, handler, shown.FindIndex(c => which(c)));
        }

        static void TapCell(int x, int y) => TapShown<Grid>(g => g.x == x && g.y == y);

        static (int, int, int, int, bool) Place(int slot, int x, int y)
        {
            // slot is an index into the blue deck menu's allDeck. Toggling that entry selects the
            // bench piece, and Act then places it.
            var deck = Battle.battleMenu.blueDeckMenu.GetComponent<RestDeckMenu>().allDeck[slot];
            TapShown<RestDeck>(d => d.gameObject == deck, "OnToggle");
            return Act(x, y);
        }

        static (int, int, int, int, bool) Move(int fromX, int fromY, int x, int y)
        {
            // The first tap selects the piece on its cell, and Act taps the target.
            TapCell(fromX, fromY);
            return Act(x, y);
        }

        /// <summary>Taps the target twice (preview, then do) and reads the operation the opponent will read.</summary>
        static (int, int, int, int, bool) Act(int x, int y)
        {
            TapCell(x, y);
            TapCell(x, y);
            // The operation is read right after the second tap, before the wait, so the tuple
            // holds what was sent for this turn. In the tests, placements send action 3, and moves
            // send action 1 or 2.
            var op = Match.GetLocalMatchPlayerOperation();
            var sent = (op.actionId, op.elfIndex, op.moveX, op.moveY, op.isFinished);
            Player.Wait(2f);
            return sent;
        }

        /// <summary>The opponent's turn in its own frame; once the local side has replayed it (state 13) it clears the operation.</summary>
        static (int, int) Opponent(int action, int index, int x, int y)
        {
            var op = PhotonStandIn.RemoteObject.GetComponent<MatchPlayerOperation>();
            (op.actionId, op.elfIndex, op.moveX, op.moveY, op.isFinished) = (action, index, x, y, true);
            // The loop steps at most 500 frames until the local player reaches the state that
            // replays an opponent operation. Without this, the reset below could clear the
            // operation before it is read.
            for (int i = 0; i < 500 && Local.processState != (int)MatchProcessState.WaitOpponentLaunchOperationFinished; i++) EngineHost.Step();
            (op.actionId, op.elfIndex, op.moveX, op.moveY, op.isFinished) = (0, -1, -1, -1, false);
            Player.Wait(2f);
            // The red piece with the given index is looked up after the replay. For example, a
            // remote move to (3,2) is found at (1,4) here.
            var position = Battle.battleMenu.GetElfGroup().GetAllRedTeamElf().First(e => e.GetIndex() == index).GetPosition();
            return (position.x, position.y);
        }

        /// <summary>The check before a search: a ranked loss against an equal opponent costs 13; a team of two or another server version never leaves home.</summary>
        [Fact]
        public void PvPCheckRefusesAnIncompleteTeamAndAnotherServerVersion()
        {
            var account = ToStartScene(level: 3, score: 50);
            var home = StartScene.HomeMenu.MainController.GetInstance();
            // A -1 in the third slot leaves a team of two.
            DatacacheController.GetInstance().SetElfPlayList(1, 5, -1);
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvPBattleButton");
            Player.Tap("StartScene.HomeMenu.PvPCheckMenu.ScoreModeButton");
            // This is the ranked loss shown for a level 3 player with score 50 before the search
            // starts.
            Assert.Equal("落敗積分-13", TextOf(home.pvpCheckMenu.loseScoreText));
            Player.Tap("StartScene.HomeMenu.PvPCheckMenu.BattleButton");
            // PvPID stays empty, so the refused team never got as far as a search on the server.
            Assert.Equal("", account.PvPID);

            DatacacheController.GetInstance().SetElfPlayList(1, 5, 8);
            // With the team now complete, only the changed server version stops the search. The
            // update menu opens, and the scene index stays on the start scene.
            Server.Version = "1.0.2.0";
            Player.Tap("StartScene.HomeMenu.PvPCheckMenu.BattleButton");
            Player.Wait(2f);
            Assert.True(home.updateMenu.self.activeSelf);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
        }

        [Fact]
        public void CasualSearchEndsInTheSimulatedOpponentAndTheResultReachesTheServer()
        {
            var account = ToStartScene();
            Search(casual: true);
            Player.Wait(25f);
            // After 25 seconds the room still holds only the local player, and its C2 property
            // carries the PvPID the server gave this account.
            Assert.Equal(1, PhotonNetwork.CurrentRoom.PlayerCount);
            Assert.Equal(account.PvPID, PhotonNetwork.CurrentRoom.CustomProperties["C2"]);
            Assert.Contains(Player.Shown(), t => t.Contains("尋找對手中"));
            Player.Wait(10f);
            // Ten more seconds switch to the simulated opponent. Photon is then disconnected, and
            // blue, the local side, moves first.
            Assert.True(ChessBattleScene.DataController.GetInstance().IsFakePvPMode());
            Assert.False(PhotonNetwork.IsConnected);
            Assert.Equal(Team.Blue, Battle.roundMenu.GetCurrentRoundTeam());

            account.Gold = 1500; // the start scene shows what the end request answers
            Surrender();
            // Surrendering posts the end of the match: the server stamps the UTC date as
            // RewardDay, and a casual match leaves LastBattleOpponentElo at 0.
            Assert.Equal(System.DateTime.UtcNow.ToString("yyyy-MM-dd"), account.RewardDay);
            Assert.Equal(0, account.LastBattleOpponentElo);
            Assert.Contains("scoreValueObj: 休閒模式不計分", Player.Shown());
            Player.Tap("ChessBattleScene.LoseMenu.OkButton");
            Player.Wait(3f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            // After returning, the cache shows the gold the server answered with, 1500, while
            // level, score and reward times are unchanged.
            Assert.Equal((1500, 1, 0, 8), (Cache.money.gold, Cache.user.level, Cache.user.score, Cache.reward.rewardTimes));
            Assert.Equal("1500", TextOf(StartScene.BaseUI.MainController.GetInstance().currencyBlock.goldText));
        }

        [Fact]
        public void RankedSearchWithALowEloPostsTheStartThenTheEnd()
        {
            var account = ToStartScene(level: 3, score: 50);
            Search(casual: false);
            Player.Wait(32f);
            var data = ChessBattleScene.DataController.GetInstance();
            Assert.True(data.IsFakePvPMode());
            // In ranked mode, the server records the simulated opponent's Elo when the match
            // starts.
            Assert.Equal(data.GetRedTeamElo(), account.LastBattleOpponentElo);
            // The loss uses integer division. For an opponent Elo of 300, it is 13 + 49 / 10 = 17,
            // and for 349 it is 13. At 350 or more, (350 - elo - 1) / 10 truncates to 0 or below,
            // giving at most 13.
            int lose = 13 + (350 - data.GetRedTeamElo() - 1) / 10;

            Surrender();
            // Posting the end lowers the score by the loss, keeps the level, and clears the stored
            // opponent Elo back to 0.
            Assert.Equal((3, 50 - lose, 0), (account.Level, account.Score, account.LastBattleOpponentElo));
            Assert.Contains("scoreValueObj: (<color=red>-" + lose + "</color>)積分", Player.Shown());
            Player.Tap("ChessBattleScene.LoseMenu.OkButton");
            Player.Wait(3f);
            Assert.Equal((3, 50 - lose), (Cache.user.level, Cache.user.score));
            Player.Tap("StartScene.HomeMenu.PlayMenu.LevelButton");
            // The play menu's score text is read after the level button opens it, so it shows the
            // cached score after the loss.
            Assert.Equal((50 - lose).ToString(), TextOf(StartScene.HomeMenu.MainController.GetInstance().playMenu.scoreText));
        }

        /// <summary>At 410 Elo or more no simulated opponent comes: the search waits until cancelled.</summary>
        [Fact]
        public void CancellingARankedSearchReturnsToTheStartScene()
        {
            ToStartScene(level: 5);
            Search(casual: false);
            Player.Wait(40f);
            // After 40 seconds the search is still a real one, waiting in a Photon room.
            Assert.False(ChessBattleScene.DataController.GetInstance().IsFakePvPMode());
            Assert.True(PhotonNetwork.InRoom);
            Player.Tap("Common.Loading.CancelFindPvPMatchButton");
            Player.Wait(3f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            Assert.False(PhotonNetwork.IsConnected);
        }

        /// <summary>
        /// A line-up with a piece twice restarts the search, which then joins the room a valid player waits in: the joiner
        /// is not master, so the opponent moves first. Both sides seed Random with the sum of the two xCodes.
        /// </summary>
        [Fact]
        public void LineUpsAreExchangedAndCheckedAndTheLocalSurrenderLoses()
        {
            var account = ToStartScene();
            Search(casual: true);
            // Eve's line-up has piece 1 in both of its first slots. The game logs the invalid
            // line-up and searches again.
            Fill(PhotonStandIn.AddRemotePlayer("Eve", "u3"), "Eve", elf02: 1);
            PhotonStandIn.OpenRemoteRoom("Bob_1234", "Bob", "u2");
            // The loop steps at most 1000 frames until the game has moved to Bob's room and his
            // MatchPlayer object exists to be filled.
            for (int i = 0; i < 1000 && (PhotonStandIn.Remote?.NickName != "Bob" || PhotonStandIn.RemoteObject == null); i++) EngineHost.Step();
            Assert.True(LogHas("opponent elf data invalid"));
            Fill(PhotonStandIn.RemoteObject, "Bob");
            Player.Wait(12f);
            Assert.Equal(("Bob_1234", false), (PhotonNetwork.CurrentRoom.Name, PhotonNetwork.IsMasterClient));
            Assert.Equal(("Ann", 1, 0, 1, 5, 8, 0), (Local.userName, Local.userLevel, Local.userScore, Local.elf01TypeId, Local.elf02TypeId, Local.elf03TypeId, Local.elf04TypeId));
            // The local xCode falls between 501 and 1500. The seed logged is that value plus the
            // 700 that Fill gives Bob.
            Assert.InRange(Local.xCode, 501, 1500);
            Assert.True(LogHas("Random seed " + (Local.xCode + 700)));
            var data = ChessBattleScene.DataController.GetInstance();
            Assert.Equal("Bob", data.GetRedTeamName());
            // The red line-up lists only the three pieces, without the fourth slot's 0.
            Assert.Equal(new[] { 1, 5, 8 }, data.GetRedTeamElfTypeId());
            Assert.Equal(Team.Red, Battle.roundMenu.GetCurrentRoundTeam());
            // Red moves first, so the opponent's placement at (3,1) comes before any local move.
            Assert.Equal((1, 5), Opponent(3, 0, 3, 1));

            // The MatchPlayer is captured before surrendering, so the flag is read on the object
            // that was in play.
            var local = Local;
            Surrender();
            Assert.True(local.isSurrender);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.True(Battle.loseMenu.self.activeSelf);
            // A loss leaves the starting 1000 gold and all 8 reward times.
            Assert.Equal((1000, 8), (account.Gold, account.RewardTimes));
        }

        /// <summary>
        /// Each side sends moves in its own frame and the receiver mirrors them to (4-x, 6-y): the remote player's (3,1) is (1,5) here.
        /// </summary>
        [Fact]
        public void MovesAreExchangedEmojiShownAndTheOpponentSurrenderWins()
        {
            var account = ToStartScene();
            Search(casual: true);
            JoinRemote("Bob", "u2");
            Assert.Equal((3, 0, 1, 1, true), Place(0, 1, 1));
            Assert.Equal((1, 5), Opponent(3, 0, 3, 1));
            Assert.Equal((1, 0, 1, 2, true), Move(1, 1, 1, 2));
            Assert.Equal((1, 4), Opponent(1, 0, 3, 2));
            Assert.Equal((3, 1, 3, 0, true), Place(1, 3, 0));
            Assert.Equal((1, 3), Opponent(1, 0, 3, 3));
            Assert.Equal((2, 0, 1, 4, true), Move(1, 2, 1, 4));
            // Piece 0, placed at (1,1) and moved to (1,2), ends on (1,4) after the action 2 move.
            var jumper = Battle.battleMenu.GetElfGroup().GetAllBlueTeamElf().Single(e => e.GetIndex() == 0).GetPosition();
            Assert.Equal((1, 4), (jumper.x, jumper.y));

            var emoji = PhotonStandIn.RemoteObject.GetComponent<MatchPlayerEmoji>();
            (emoji.time, emoji.optionId, emoji.randomOffset) = (10, 2, 0);
            var effect = Battle.battleMenu.GetEmojiMenu().redEmojiEffect.GetComponent<EmojiEffect>();
            // The loop steps until the red effect's icon has a sprite, for at most 200 frames.
            for (int i = 0; i < 200 && effect.icon.GetComponent<Image>().sprite == null; i++) EngineHost.Step();
            Assert.Same(Battle.battleMenu.GetEmojiMenu().option02Icon, effect.icon.GetComponent<Image>().sprite);
            Assert.True(effect.self.activeSelf);

            // The surrender flag is set before the remote leaves, so the game reports a surrender
            // rather than only a departure.
            Remote.isSurrender = true;
            PhotonStandIn.RemoveRemotePlayer();
            Player.Wait(4f);
            Assert.Contains("title: 對手已投降", Player.Shown());
            // A win adds 22 gold to the starting 1000 and uses one reward time, going from 8 to 7.
            Assert.Equal((1022, 7), (account.Gold, account.RewardTimes));
            Player.Tap("ChessBattleScene.PvPInfoMenu.OkButton");
            Assert.True(Battle.victoryMenu.self.activeSelf);
            Player.Tap("ChessBattleScene.VictoryMenu.OkButton");
            Player.Wait(3f);
            Assert.Equal((1022, 7), (Cache.money.gold, Cache.reward.rewardTimes));
        }

        /// <summary>
        /// An opponent who lets its clock run out forfeits (its 30 seconds, then a 5-second panel): a win. One whose move the
        /// local board refuses (a bench piece moved) ends the match as a data error, cancelled while the board is even.
        /// </summary>
        [Theory]
        [InlineData(0, "對手已棄權", 1022)]
        [InlineData(1, "對戰資料異常", 1000)]
        public void AnOpponentWhoDoesNotMoveOrMovesWronglyEndsTheMatch(int action, string title, int gold)
        {
            var account = ToStartScene();
            Search(casual: true);
            JoinRemote("Bob", "u2");
            Place(0, 1, 1);
            var op = PhotonStandIn.RemoteObject.GetComponent<MatchPlayerOperation>();
            (op.actionId, op.elfIndex, op.moveX, op.moveY, op.isFinished) = (action, 0, 3, 3, action != 0);
            Player.Wait(40f);
            Assert.Contains("title: " + title, Player.Shown());
            Assert.Equal(gold, account.Gold);
            // Both endings post a result, as the stamped RewardDay shows, but only the forfeit
            // pays the win gold.
            Assert.NotEqual("", account.RewardDay);
            Assert.False(PhotonNetwork.IsConnected);
        }

        [Fact]
        public void FriendMatchWaitsForTheFriendPlaysAndPostsNoResult()
        {
            var account = ToStartScene(setUp: a =>
            {
                // The friend's account is written straight into the server's private accounts, and
                // its MID is added to the player's friends, before the second login loads them.
                Get<IDictionary>(Server, "accounts")["900"] = new Account { UserID = "900", MID = "M900", Name = "Fay", Level = 2 };
                a.Friends.Add("M900");
            });
            Player.Tap("StartScene.BaseUI.FriendMenuButton");
            Player.Wait(2f);
            TapShown<StartScene.FriendMenu.MainMenu.FriendDeck>(d => d.GetMid() == "M900");
            Player.Tap("StartScene.FriendMenu.BattleMenu.BattleButton");
            Player.Wait(40f);
            // A friend match waits in a room named after the player's own MID and is never
            // replaced by the simulated opponent.
            Assert.Equal(account.MID, PhotonNetwork.CurrentRoom.Name);
            Assert.False(ChessBattleScene.DataController.GetInstance().IsFakePvPMode());
            Assert.Contains(Player.Shown(), t => t.Contains("等待好友中"));

            // The friend joins with the MID as its user id.
            JoinRemote("Fay", "M900");
            Assert.Equal((3, 0, 1, 1, true), Place(0, 1, 1));
            Assert.Equal((1, 5), Opponent(3, 0, 3, 1));
            Remote.isSurrender = true;
            PhotonStandIn.RemoveRemotePlayer();
            Player.Wait(4f);
            Player.Tap("ChessBattleScene.PvPInfoMenu.OkButton");
            Assert.True(Battle.victoryMenu.self.activeSelf);
            // An empty RewardDay and unchanged gold show that the friend match posted no result.
            Assert.Equal(("", 1000), (account.RewardDay, account.Gold));
            Player.Tap("ChessBattleScene.VictoryMenu.OkButton");
            Player.Wait(3f);
            // After the victory, the game returns to the friend menu instead of the home menu.
            Assert.True(StartScene.FriendMenu.MainController.GetInstance().IsActive());
        }

        /// <summary>
        /// The local connection drops in battle: the reconnect panel shows and a rejoin closes it, play goes on; a drop with no
        /// way back ends the match on "you are disconnected", with no result sent (a ranked one is settled at the next launch).
        /// </summary>
        [Fact]
        public void LostConnectionShowsTheDisconnectPanelAndEndsTheMatchWithoutRejoin()
        {
            var account = ToStartScene();
            Search(casual: true);
            JoinRemote("Bob", "u2");
            var info = Battle.pvpInfoMenu;
            PhotonStandIn.LoseConnection(canRejoin: true);
            // The loop steps until the info panel opens, for at most 200 frames. The rejoin then
            // closes it within two seconds, and a placement still goes through.
            for (int i = 0; i < 200 && !info.IsActive(); i++) EngineHost.Step();
            Assert.Contains("title: 你的網路異常\n正在重新連線", Player.Shown());
            Player.Wait(2f);
            Assert.False(info.IsActive());
            Assert.Equal((3, 0, 1, 1, true), Place(0, 1, 1));

            PhotonStandIn.LoseConnection(canRejoin: false);
            Player.Wait(2f);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.Equal(ChessBattleScene.PvPInfoMenu.PvPInfoMode.BlueTeamDisconnectInBattle, info.GetCurrentMode());
            Assert.Contains("title: 你已斷線\n請檢查網路連線", Player.Shown());
            // The no-rejoin panel has no OK button, and RewardDay stays empty, so no result was
            // posted.
            Assert.False(info.okButton.activeSelf);
            Assert.Equal("", account.RewardDay);
        }

        [Fact]
        public void SurrenderWhileTheConnectionIsDroppedStillLoses()
        {
            ToStartScene();
            Search(casual: true);
            JoinRemote("Bob", "u2");
            // The settings menu is opened while still connected, so the surrender button is at
            // hand once the connection drops.
            Player.Tap("ChessBattleScene.BattleMenu.SettingButton");
            PhotonStandIn.LoseConnection(canRejoin: true);
            // The loop steps until Photon reports the drop, for at most 200 frames, so the
            // surrender is sent while disconnected.
            for (int i = 0; i < 200 && PhotonNetwork.IsConnected; i++) EngineHost.Step();
            Player.Tap("ChessBattleScene.SettingMenu.SurrenderButton");
            Player.Wait(3f);
            Assert.True(Battle.loseMenu.self.activeSelf);
        }
    }
}
