/*
 * Drives the start scene end to end through the Player facade against an in-process Server,
 * reading results from the scene's singleton controllers, the server Account and the local
 * DatacacheController cache. Each test goes through StartAs, which has a fixed order: log in once
 * so the account can be found, let the test edit the server record, relaunch, then tap start. The
 * tests cover accepting the terms, nickname checks, the home data a returning player sees,
 * settling an unfinished ranked match and switching tabs. They also cover binding a mail, renaming
 * while the server is down, keeping the audio toggles across a restart, going back to the title
 * scene and logging out after time away.
 */
using System;
using System.Linq;
using System.Threading;
using Common.Api;
using Common.Datacache;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartSceneTests : Game
    {
        /// <summary>
        /// Each of these three properties calls GetInstance on every read, so it reaches the
        /// controller of whichever scene is loaded at that moment rather than one held from before
        /// a relaunch.
        /// </summary>
        static StartScene.MainController Start => StartScene.MainController.GetInstance();
        static StartScene.HomeMenu.MainController Home => StartScene.HomeMenu.MainController.GetInstance();
        static StartScene.SettingMenu.MainController Setting => StartScene.SettingMenu.MainController.GetInstance();
        /// <summary>
        /// Expects go to carry a UnityEngine.UI Text component; without one GetComponent returns
        /// null and reading .text throws.
        /// </summary>
        static string TextOf(GameObject go) => go.GetComponent<Text>().text;

        /// <summary>Logs in once, lets the server account be set up, then restarts the game and opens the start scene.</summary>
        Account StartAs(Action<Account> setUp)
        {
            LaunchToLoginMenu();
            // The user ID is only known after a login, so the first launch exists to locate the
            // server account that setUp will edit.
            var account = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            setUp(account);
            // The second launch is what lets the client load the account as setUp left it.
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            // Three seconds of game time let the scene load and the server replies arrive before
            // the caller asserts.
            Player.Wait(3f);
            return account;
        }

        /// <summary>
        /// Terms accepted, a name set and chapter 1 are the fields the tests set for a returning
        /// player, who skips both the terms menu and the name menu.
        /// </summary>
        static void Returning(Account a) { a.AcceptTerms = true; a.Name = "Ann"; a.Chapter = 1; }

        [Fact]
        public void NewPlayerAcceptsTheTermsThenSeesTheNameMenu()
        {
            // An untouched account has not accepted the terms, so the terms menu is shown first
            // and the name menu stays hidden behind it.
            var account = StartAs(a => { });
            Assert.True(Start.checkTermsMenu.activeSelf);
            Assert.False(Start.nameMenu.activeSelf);
            Player.Tap("StartScene.CheckTermsMenu.OkButton");
            Assert.True(account.AcceptTerms);
            // Acceptance must reach both the server account and the local data cache.
            Assert.True(DatacacheController.GetInstance().GetUserCheckTerms());
            Assert.True(Start.nameMenu.activeSelf);
            Assert.False(Start.checkTermsMenu.activeSelf);
        }

        [Fact]
        public void NicknameRefusesBadNamesAndPostsAGoodOne()
        {
            var account = StartAs(a => a.AcceptTerms = true);
            var ok = (StartScene.NameMenu.OkButton)Player.Find("StartScene.NameMenu.OkButton");
            // Each refused name lights exactly one alert: the plain alert for empty or malformed
            // input, or the dirty-word alert when the filter matches, as chosen by the dirty flag.
            foreach (var (name, dirty) in new[] { ("", false), ("a b!", false), ("fuckoff", true) })
            {
                Player.TypeText("StartScene.NameMenu.OkButton.nameInputField", name);
                Player.Tap("StartScene.NameMenu.OkButton");
                // For ("", false) the expected pair is (true, false): the name alert is on and the
                // dirty alert is off.
                Assert.Equal((!dirty, dirty), (ok.nameAlertText.activeSelf, ok.dirtyNameAlertText.activeSelf));
                // The server name stays empty after each refusal, so no rename reached the server.
                Assert.Equal("", account.Name);
            }
            Player.TypeText("StartScene.NameMenu.OkButton.nameInputField", "Bob");
            Player.Tap("StartScene.NameMenu.OkButton");
            Player.Wait(3f);
            Assert.Equal("Bob", account.Name);
            Assert.Equal("Bob", DatacacheController.GetInstance().GetUserNickName());
            Assert.True(Home.IsActive());
            // EndsWith allows text in front of the name in the label.
            Assert.EndsWith("Bob", TextOf(Home.playMenu.nameText));
        }

        [Fact]
        public void ReturningPlayerGoesHomeWithCurrencyNameLevelAndScore()
        {
            StartAs(a => { Returning(a); a.Gold = 1234; a.Diamond = 56; a.Level = 5; a.Score = 40; });
            Assert.False(Start.checkTermsMenu.activeSelf || Start.nameMenu.activeSelf);
            Assert.True(Home.IsActive());
            var bar = StartScene.BaseUI.MainController.GetInstance();
            Assert.Equal("1234", TextOf(bar.currencyBlock.goldText));
            Assert.Equal("56", TextOf(bar.currencyBlock.diamondText));
            Assert.EndsWith("Ann", TextOf(Home.playMenu.nameText));
            Player.Tap("StartScene.HomeMenu.PlayMenu.LevelButton");
            // The expected text comes from LevelDataController's name for level 5, not a literal,
            // so the test follows the level data.
            Assert.Equal(Common.Level.LevelDataController.GetInstance().GetLevelName((Common.Level.LevelType)5), TextOf(Home.playMenu.levelText));
            Assert.Equal("40", TextOf(Home.playMenu.scoreText));
            // For this account only talkContent[1] is shown and talkContent[0] is hidden.
            Assert.True(Home.playMenu.talkContent[1].activeSelf && !Home.playMenu.talkContent[0].activeSelf);
        }

        [Fact]
        public void UnfinishedRankedMatchIsSettledOnLaunch()
        {
            // Level 5 with -10 points (Elo 490) loses 13 against Elo 490 and drops to level 4 with 80 points.
            var account = StartAs(a => { Returning(a); a.Level = 5; a.Score = -10; a.LastBattleOpponentElo = 490; a.Gold = 777; });
            // Settling resets the stored opponent Elo to 0, and the level and score land where the
            // trace above predicts.
            Assert.Equal((0, 4, 80), (account.LastBattleOpponentElo, account.Level, account.Score));
            var data = StartScene.HomeMenu.DataController.GetInstance();
            Assert.Equal((Common.Level.LevelType)4, data.GetLevel());
            Assert.Equal(80, data.GetScore());
            Assert.Equal("777", TextOf(StartScene.BaseUI.MainController.GetInstance().currencyBlock.goldText));
            // The reward count in the client cache must match the server account after settling.
            Assert.Equal(account.RewardTimes, data.datacache.gameData.reward.rewardTimes);
            Assert.Equal(0, data.GetLastBattleOpponentElo());
            Assert.True(Home.eloInfoMenu.IsActive());
            // The info menu shows the 13-point loss from the settled match.
            Assert.Equal("積分-13", TextOf(Home.eloInfoMenu.score));
        }

        [Fact]
        public void TabBarSwitchesMenus()
        {
            StartAs(Returning);
            var bar = StartScene.BaseUI.MainController.GetInstance();
            Func<bool>[] open = { () => Home.IsActive(), () => StartScene.ElfMenu.MainController.GetInstance().IsActive(),
                () => StartScene.FriendMenu.MainController.GetInstance().IsActive(), () => StartScene.ShopMenu.MainController.GetInstance().IsActive(),
                () => Setting.IsActive() };
            GameObject[] lit = { bar.homeMenuButtonOn, bar.elfMenuButtonOn, bar.friendMenuButtonOn, bar.shopMenuButtonOn, bar.settingMenuButtonOn };
            // The loop visits each tab and ends on home; for i = 2 both checks expect false,
            // false, true, false, false.
            foreach (var i in new[] { 1, 2, 3, 4, 0 })
            {
                Player.Tap("StartScene.BaseUI." + new[] { "Home", "Elf", "Friend", "Shop", "Setting" }[i] + "MenuButton");
                Player.Wait(1f);
                Assert.Equal(Enumerable.Range(0, 5).Select(j => j == i), open.Select(f => f()));
                Assert.Equal(Enumerable.Range(0, 5).Select(j => j == i), lit.Select(g => g.activeSelf));
            }
        }

        [Fact]
        public void SettingsShowTheGuestLabelAndBindAMail()
        {
            var account = StartAs(Returning);
            Player.Tap("StartScene.BaseUI.SettingMenuButton");
            // The guest label wraps the first eight characters of the user ID in a fixed prefix
            // and parentheses; Substring throws if the ID is shorter than eight.
            Assert.Equal("訪客(" + account.UserID.Substring(0, 8) + ")", TextOf(Setting.accountValue));
            Assert.True(Setting.bindMailButton.activeSelf && Setting.guestAlertText.activeSelf);
            Player.Tap("StartScene.SettingMenu.BindMailButton");
            Assert.True(Setting.bindMenu.IsActive());
            // Get reads each box's alertText object by field name, the mail box first and then the
            // follow-check box.
            var boxes = new[] { "MailBox", "FollowCheckBox" }.Select(b => Get<GameObject>(Player.Find("StartScene.SettingMenu.BindMenu." + b), "alertText")).ToArray();
            // There are three tries: a malformed mail, a confirmation that does not match, then
            // both valid; only the last should bind.
            foreach (var (mail, follow) in new[] { ("ann@", "abcd1234"), ("ann@mail.com", "abcd9999"), ("ann@mail.com", "abcd1234") })
            {
                Player.TypeText("StartScene.SettingMenu.BindMenu.MailBox.inputField", mail);
                Player.TypeText("StartScene.SettingMenu.BindMenu.PasswordBox.inputField", "abcd1234");
                Player.TypeText("StartScene.SettingMenu.BindMenu.FollowCheckBox.followInputField", "abcd1234");
                // The follow box raises its alert when this value differs from the password typed
                // above.
                Player.TypeText("StartScene.SettingMenu.BindMenu.FollowCheckBox.inputField", follow);
                Player.Tap("StartScene.SettingMenu.BindMenu.OkButton");
                Player.Wait(3f);
                // On the second try the expected pattern is [false, true]: the mail is accepted
                // and the confirmation is refused.
                Assert.Equal(new[] { mail == "ann@", follow == "abcd9999" }, boxes.Select(a => a.activeSelf));
            }
            Assert.Equal(("ann@mail.com", "abcd1234"), (account.Mail, account.Password));
            Assert.Equal("ann@mail.com", ApiController.GetInstance().GetCurrentLoginMail());
            Assert.Equal("ann@mail.com", TextOf(Setting.accountValue));
            // Once a mail is bound, the bind button and the guest warning both go away.
            Assert.False(Setting.bindMailButton.activeSelf || Setting.guestAlertText.activeSelf);
        }

        [Fact]
        public void SettingsRenameRefusesBadNamesAndPostsAGoodOne()
        {
            var account = StartAs(Returning);
            Player.Tap("StartScene.BaseUI.SettingMenuButton");
            var box = Setting.nameBox.GetComponent<StartScene.SettingMenu.NameBox>();
            foreach (var (name, dirty) in new[] { ("shithead", true), ("a b", false), ("", false), ("Cat", false) })
            {
                Player.TypeText("StartScene.SettingMenu.NameBox", name);
                // The Text child is set by hand as well as the typed field before OnFinished is
                // sent to the box.
                box.text.GetComponent<Text>().text = name;
                Player.Tap("StartScene.SettingMenu.NameBox", "OnFinished");
                Player.Wait(2f);
                bool good = name == "Cat";
                // Malformed or empty names should show only the plain alert, flagged names only
                // the dirty alert, and the accepted name neither.
                Assert.Equal((!dirty && !good, dirty), (box.alertText.activeSelf, box.dirtyAlertText.activeSelf));
                Assert.Equal(good ? "Cat" : "Ann", account.Name);
                // A refused name is replaced in the field by the last accepted name.
                Assert.Equal(good ? "Cat" : "Ann", box.GetComponent<InputField>().text);
            }
            Assert.Equal("Cat", DatacacheController.GetInstance().GetUserNickName());
            // A rename the server does not answer rolls back to the accepted name, and can be sent again.
            Server.Stop();
            // The first pass, with the server down, expects a rollback to the accepted name; the
            // server is then restarted on the same Port, and the second pass expects the same
            // rename to go through.
            foreach (var up in new[] { false, true })
            {
                Player.TypeText("StartScene.SettingMenu.NameBox", "Dan");
                Player.Tap("StartScene.SettingMenu.NameBox", "OnFinished");
                // Five seconds, longer than the other waits, leave room for the unanswered request
                // to give up.
                Player.Wait(5f);
                Assert.Equal(up ? "Dan" : "Cat", box.GetComponent<InputField>().text);
                Assert.Equal(up ? "Dan" : "Cat", account.Name);
                if (!up) Server.Start(Port);
            }
        }

        [Fact]
        public void MusicAndSoundTogglesAreKeptAcrossARestart()
        {
            StartAs(Returning);
            // Each tap's preference file is written by a background thread: the player gives it real time.
            foreach (var button in new[] { "BaseUI.SettingMenuButton", "SettingMenu.MusicButton", "SettingMenu.SoundButton" })
            {
                Player.Tap("StartScene." + button);
                // Sleeping 50 ms between half-second game waits gives the writer thread real time,
                // which game-time waits alone do not.
                for (int i = 0; i < 6; i++) { Thread.Sleep(50); Player.Wait(0.5f); }
            }
            Assert.False(PrepareScene.AudioController.GetInstance().backgroundMusic.isPlaying);
            // This relaunch bypasses StartAs and leaves the account untouched, so only the saved
            // preferences can turn both toggles off.
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            Player.Wait(3f);
            Player.Tap("StartScene.BaseUI.SettingMenuButton");
            Assert.False(DatacacheController.GetInstance().IsMusicOn() || DatacacheController.GetInstance().IsSoundOn());
            Assert.Equal("OFF", TextOf(Setting.musicButton.GetComponent<StartScene.SettingMenu.MusicButton>().text));
            Assert.Equal("OFF", TextOf(Setting.soundButton.GetComponent<StartScene.SettingMenu.SoundButton>().text));
        }

        [Fact]
        public void SettingsBackReturnsToTheTitleScene()
        {
            StartAs(Returning);
            Player.Tap("StartScene.BaseUI.SettingMenuButton");
            Player.Tap("StartScene.SettingMenu.BackButton");
            Player.Wait(3f);
            Assert.Equal(Base.Config.LoginSceneIndex, Player.SceneIndex);
            Assert.True(LoginScene.MainController.GetInstance().loginMenu.self.activeSelf);
        }

        /// <summary>The terms link skips one away check (the browser takes the focus); the next hour away logs out.</summary>
        [Fact]
        public void MoreThanAnHourAwayLogsOutUnlessTheTermsLinkWasOpened()
        {
            // A fresh account keeps the terms menu, and its service link, on screen.
            var account = StartAs(a => { });
            // The certificate is kept before logout so the test can check it was retired.
            string certificate = account.Certificate;
            Player.Tap("StartScene.CheckTermsMenu.ServiceButton");
            Assert.True(LogHas("Application.OpenURL: https://terms.game-terms.example"));
            // There are two away periods: the first follows the link and is skipped, and the
            // second logs out.
            for (int away = 0; away < 2; away++)
            {
                // The player is still on the start scene at the top of each pass, even after the
                // first absence of over an hour.
                Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
                Player.Focus(false);
                // Moving the stored unfocus time back 3601 seconds makes the absence just over an
                // hour without waiting.
                Set(Start, "unforcusTime", Get<int>(Start, "unforcusTime") - 3601);
                Player.Focus(true);
            }
            Player.Wait(12f);
            Assert.Equal(Base.Config.LoginSceneIndex, Player.SceneIndex);
            // The old certificate landing in OldCertificates shows that the logout retired it on
            // the server.
            Assert.Contains(certificate, account.OldCertificates);
        }
    }
}
