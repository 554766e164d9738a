using System;
using System.IO;
using System.Linq;
using Common.Api;
using Common.Datacache;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Friend = StartScene.FriendMenu;

namespace Tests
{
    public class FriendTests : Game
    {
        const string Deck = "StartScene.FriendMenu.MainMenu.FriendDeck";
        static Friend.MainController Menu => Friend.MainController.GetInstance();
        static string TextOf(GameObject go) => go.GetComponent<Text>().text;
        static string ErrorCode() => Common.Error.ErrorMenu.GetInstance().IsActive() ? TextOf(Common.Error.ErrorMenu.GetInstance().errorCodeText) : "";

        /// <summary>The names of the friend list's rows, top first.</summary>
        static string[] Rows()
        {
            var group = Menu.mainMenu.friendDeckGroup.transform;
            return Enumerable.Range(0, group.childCount).Select(i => group.GetChild(i).gameObject).Where(go => go != null && go.activeSelf)
                .Select(go => TextOf(go.GetComponent<Friend.MainMenu.FriendDeck>().nameObj)).ToArray();
        }

        /// <summary>Another player: a first start in a data folder of its own, then a mail bound on the server.</summary>
        Account OtherPlayer(string name, int level, int score)
        {
            Environment.SetEnvironmentVariable("STANDIN_DATA_DIR", Path.Combine(DataDir, name));
            LaunchToLoginMenu();
            Environment.SetEnvironmentVariable("STANDIN_DATA_DIR", DataDir);
            var other = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            other.Mail = name.ToLower() + "@mail.com";
            other.Password = "abcd1234";
            other.Name = name;
            other.Level = level;
            other.Score = score;
            return other;
        }

        /// <summary>The player Ann in the friend tab: her account is set up on the server (friends, mail), then the game restarts.</summary>
        Account OpenFriends(Action<Account> setUp, params Account[] friends)
        {
            LaunchToLoginMenu();
            var ann = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            ann.AcceptTerms = true;
            ann.Name = "Ann";
            foreach (var f in friends) { ann.Friends.Add(f.MID); f.Friends.Add(ann.MID); }
            setUp(ann);
            LaunchToLoginMenu();
            Player.Tap("LoginScene.LoginMenu.StartButton");
            Player.Wait(3f);
            Player.Tap("StartScene.BaseUI.FriendMenuButton");
            return ann;
        }

        static void TapRow(string name)
        {
            int i = Enumerable.Range(0, 99).First(n => TextOf(((Friend.MainMenu.FriendDeck)Player.Find(Deck, n)).nameObj) == name);
            Player.Tap(Deck, "OnClicked", i);
        }

        [Fact]
        public void GuestIsAskedToBindAMailAndFriendsAreRankedByLevelThenScore()
        {
            OpenFriends(a => { });
            Assert.True(Menu.mainMenu.needBindMailText.activeSelf);
            Assert.False(Menu.mainMenu.friendScrollPanel.activeSelf || Menu.mainMenu.titleBlock.activeSelf);

            var bob = OtherPlayer("Bob", 3, 20);
            var cat = OtherPlayer("Cat", 3, 60);
            var dan = OtherPlayer("Dan", 5, 0);
            OpenFriends(a => { a.Mail = "ann@mail.com"; a.Level = 3; a.Score = 40; }, bob, cat, dan);
            Assert.False(Menu.mainMenu.needBindMailText.activeSelf);
            Assert.Equal(new[] { "Dan", "Cat", "Ann", "Bob" }, Rows());
            var row = Menu.mainMenu.friendDeckGroup.transform.GetChild(1).GetComponent<Friend.MainMenu.FriendDeck>();
            Assert.Equal(("2.", "60分"), (TextOf(row.numberObj), TextOf(row.scoreObj)));
        }

        [Fact]
        public void AddByMailRefusesBadMailsThenAddsTheFriend()
        {
            var bob = OtherPlayer("Bob", 2, 10);
            var ann = OpenFriends(a => a.Mail = "ann@mail.com");
            Player.Tap("StartScene.FriendMenu.MainMenu.AddFriendButton");
            var box = Menu.addMenu.mailBlock.GetComponent<Friend.AddMenu.MailBox>();
            foreach (var (mail, alert) in new[] { ("", "帳號格式錯誤"), ("bob@", "帳號格式錯誤"), ("ann@mail.com", "你不能加自己好友") })
            {
                Player.TypeText("StartScene.FriendMenu.AddMenu.MailBox.inputField", mail);
                Player.Tap("StartScene.FriendMenu.AddMenu.OkButton");
                Assert.True(box.alertText.activeSelf);
                Assert.Equal(alert, TextOf(box.alertText));
            }
            Player.TypeText("StartScene.FriendMenu.AddMenu.MailBox.inputField", "nobody@mail.com");
            Player.Tap("StartScene.FriendMenu.AddMenu.OkButton");
            Assert.Equal("213", ErrorCode());
            Player.Wait(4f);
            Assert.Equal("", ErrorCode());
            Assert.Empty(ann.Friends);

            Player.TypeText("StartScene.FriendMenu.AddMenu.MailBox.inputField", "bob@mail.com");
            Player.Tap("StartScene.FriendMenu.AddMenu.OkButton");
            Player.Wait(2f);
            Assert.Equal(new[] { bob.MID }, ann.Friends);
            Assert.Equal(new[] { ann.MID }, bob.Friends);
            Assert.Equal(new[] { "Bob", "Ann" }, Rows());
            Assert.False(Menu.addMenu.self.activeSelf);
        }

        [Fact]
        public void RemovingAFriendDropsTheRow()
        {
            var bob = OtherPlayer("Bob", 2, 10);
            var ann = OpenFriends(a => a.Mail = "ann@mail.com", bob);
            Assert.Equal(new[] { "Bob", "Ann" }, Rows());
            TapRow("Bob");
            Player.Tap("StartScene.FriendMenu.BattleMenu.RemoveButton");
            Player.Tap("StartScene.FriendMenu.RemoveMenu.OkButton");
            Player.Wait(2f);
            Assert.Empty(ann.Friends);
            Assert.Empty(bob.Friends);
            Assert.Equal(new[] { "Ann" }, Rows());
            Assert.False(Menu.battleMenu.self.activeSelf || Menu.removeMenu.self.activeSelf);
        }

        [Fact]
        public void ChallengeRefusesABadTeamAndAnotherVersion()
        {
            var bob = OtherPlayer("Bob", 2, 10);
            var ann = OpenFriends(a => a.Mail = "ann@mail.com", bob);
            TapRow("Bob");
            EngineHost.SetClipLength("Play", 1f);   // the alert's animation
            foreach (var team in new[] { new[] { 1, 5, -1 }, new[] { 30, 63, 78 } })   // two pieces; consume 5 + 4 + 6
            {
                DatacacheController.GetInstance().SetElfPlayList(team[0], team[1], team[2]);
                Player.Tap("StartScene.FriendMenu.BattleMenu.BattleButton");
                Assert.True(Menu.battleMenu.alertBlock.activeSelf);
                Player.Wait(1f);
                Assert.False(Menu.battleMenu.alertBlock.activeSelf);
            }
            Assert.Equal("", ann.PvPID);

            DatacacheController.GetInstance().SetElfPlayList(1, 5, 8);
            Server.Version = "1.0.2.0";
            Player.Tap("StartScene.FriendMenu.BattleMenu.BattleButton");
            Assert.NotEqual("", ann.PvPID);
            Assert.True(Menu.updateMenu.self.activeSelf);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
        }

        /// <summary>The friend's part is played through the Photon stand-in: Bob joins the room, then surrenders.</summary>
        [Fact]
        public void ChallengeWaitsForTheFriendAndEndsOnTheFriendMenu()
        {
            var bob = OtherPlayer("Bob", 2, 10);
            var ann = OpenFriends(a => a.Mail = "ann@mail.com", bob);
            DatacacheController.GetInstance().SetElfPlayList(1, 5, 8);
            TapRow("Bob");
            Player.Tap("StartScene.FriendMenu.BattleMenu.BattleButton");
            Player.Wait(3f);
            Assert.Equal(Base.Config.BattleSceneIndex, Player.SceneIndex);
            var battle = DatacacheController.GetInstance().battleData;
            Assert.Equal((BattleMode.FriendPvP, ann.MID, bob.MID), (battle.battleMode, battle.selfMid, battle.friendMid));
            Assert.Equal(ann.MID, Photon.Pun.PhotonNetwork.CurrentRoom.Name);
            Assert.Contains("等待好友中", Player.Shown().Select(t => t.Split(new[] { ": " }, 2, StringSplitOptions.None).Last()));

            var friend = Photon.Pun.PhotonStandIn.AddRemotePlayer("Bob", bob.MID).GetComponent<Common.Network.MatchPlayer>();
            friend.userName = "Bob"; friend.userLevel = 2; friend.userScore = 10; friend.xCode = 700;
            friend.elf01TypeId = 1; friend.elf02TypeId = 5; friend.elf03TypeId = 8;
            friend.processState = (int)Common.Network.MatchProcessState.WaitOpponentSendOperation;
            Player.Wait(15f);
            friend.isSurrender = true;
            Photon.Pun.PhotonStandIn.RemoveRemotePlayer();
            Player.Wait(3f);
            Player.Tap("ChessBattleScene.PvPInfoMenu.OkButton");
            Player.Tap("ChessBattleScene.VictoryMenu.OkButton");
            Player.Wait(5f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            Assert.True(Menu.IsActive() && Menu.mainMenu.IsActive());
            Assert.False(StartScene.HomeMenu.MainController.GetInstance().IsActive());
        }
    }
}
