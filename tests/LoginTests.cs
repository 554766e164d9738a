using System;
using System.Collections;
using System.IO;
using System.Linq;
using Common.Api;
using Common.Datacache;
using Common.Error;
using Host;
using LoginScene.SettingMenu;
using LoginScene.SettingMenu.BindMailBlock;
using Xunit;

namespace Tests
{
    public class LoginTests : Game
    {
        /// <summary>
        /// These are properties, not cached fields, so each read calls GetInstance again after a
        /// relaunch instead of holding an object from the earlier run.
        /// </summary>
        static LoginScene.MainController Login => LoginScene.MainController.GetInstance();
        static string UserId => ApiController.GetInstance().GetCurrentUserId();

        [Fact]
        public void FirstStartMakesAGuestAndShowsTheLoginMenu()
        {
            LaunchToLoginMenu();
            var userId = ApiController.GetInstance().GetCurrentUserId();
            var account = Server.FindAccount(userId);
            Assert.True(account.Confirmed);
            Assert.Equal(account.Gold, DatacacheController.GetInstance().GetGold());
            // The account file is found through the game's own path helpers, and its text must not
            // contain the user id as plain text.
            var file = File.ReadAllText(Common.FileIO.FileController.GetInstance().GetPersistentDataPath(ApiController.GetInstance().GetAccountInfoFilePath()));
            Assert.DoesNotContain(userId, file);
            Assert.True(LoginScene.MainController.GetInstance().loginMenu.self.activeSelf);
        }

        [Fact]
        public void LaterStartLogsTheSameAccountInFromTheFile()
        {
            LaunchToLoginMenu();
            var userId = UserId;
            // The certificate is kept so the next launch can show that logging in again from the
            // file gets a new one.
            var certificate = Server.FindAccount(userId).Certificate;
            LaunchToLoginMenu();
            Assert.Equal(userId, UserId);
            // There is exactly one key in the server's accounts after two launches, so the second
            // launch reused the account instead of making a second guest.
            Assert.Single(Get<IDictionary>(Server, "accounts").Keys);
            Assert.NotEqual(certificate, Server.FindAccount(userId).Certificate);
            // After the relaunch, the client must hold the certificate the server now has for this
            // account, not the earlier one.
            Assert.Equal(Server.FindAccount(userId).Certificate, ApiController.GetInstance().GetCurrentLoginCertificate());
            Assert.True(Login.loginMenu.self.activeSelf);
        }

        [Fact]
        public void StartButtonLoadsTheStartScene()
        {
            LaunchToLoginMenu();
            Player.Tap("LoginScene.LoginMenu.StartButton");
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
        }

        [Fact]
        public void StartStopsOnTheUpdateAccountMissingAndDamagedFileMenus()
        {
            // With a server version other than the game's own, the login stops at the update menu
            // before any guest account is created.
            Server.Version = "1.0.2.0";
            LaunchToLoginMenu();
            Assert.True(Login.updateMenu.self.activeSelf);
            Assert.Empty(Get<IDictionary>(Server, "accounts").Keys);

            // This is the version the application block reports further down, so from here on the
            // launch goes through.
            Server.Version = "1.0.1.0";
            LaunchToLoginMenu();
            var userId = UserId;
            // The replacement server listens on the same Port, so the origin given to the game
            // still reaches it, but it knows no accounts.
            Server.Stop();
            var fresh = new GameServer.Server();
            fresh.Start(Port);
            try
            {
                LaunchToLoginMenu();
                Assert.True(Login.accountMissingErrorMenu.self.activeSelf);
                Assert.Contains("userIdText: " + userId, Player.Shown());

                // Overwriting the account file with text that is not account data switches the
                // next launch to the damaged-file menu instead of the login menu, and no account
                // is created on the fresh server.
                File.WriteAllText(Common.FileIO.FileController.GetInstance().GetPersistentDataPath(ApiController.GetInstance().GetAccountInfoFilePath()), "damaged");
                LaunchToLoginMenu();
                Assert.True(Login.accountFileDamagedMenu.self.activeSelf);
                Assert.False(Login.loginMenu.self.activeSelf);
                Assert.Empty(Get<IDictionary>(fresh, "accounts").Keys);
            }
            finally { fresh.Stop(); }
        }

        [Fact]
        public void UnreachableServerShowsTheErrorMenuWhoseRetryLogsIn()
        {
            // With nothing listening on Port, the launch ends on the error menu with code -1.
            Server.Stop();
            LaunchToLoginMenu();
            Assert.True(ErrorMenu.GetInstance().IsActive());
            Assert.Contains("errorCodeText: -1", Player.Shown());
            var server = new GameServer.Server();
            server.Start(Port);
            try
            {
                // The retry goes through the menu's click handler by name. The server started just
                // before it answers, so the retry completes the guest login.
                Player.Tap("Common.Error.ErrorMenu", "OnRetryButtonClicked");
                Player.Wait(12f);
                Assert.False(ErrorMenu.GetInstance().IsActive());
                Assert.True(server.FindAccount(UserId).Confirmed);
                Assert.True(Login.loginMenu.self.activeSelf);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void BindMailChecksTheFormAndTheMailLogsTheSameAccountInOnAFreshFolder()
        {
            LaunchToLoginMenu();
            var userId = UserId;
            Player.Tap("LoginScene.LoginMenu.SettingButton");
            Player.Tap("LoginScene.SettingMenu.BindMailButton");
            var block = Login.settingMenu.bindMailBlock.GetComponent<BindMailBlockController>();
            // The three alert texts are read in the order mail, password, confirm, matching the
            // digit order of each row's expected string.
            var boxes = new[] { block.mailBlock.GetComponent<MailBox>().alertText, block.passwordBlock.GetComponent<PasswordBox>().alertText,
                block.checkPasswordBlock.GetComponent<FollowCheckBox>().alertText };
            // In each row, the fourth value has one digit per alert box, with 1 meaning shown. For
            // example, "a@b" with "abcd123" gives 110, so the mail and password alerts show. A
            // confirm of "x" lights the third digit, and "abcd-123" alone lights only the password
            // digit. Only the last row passes all checks, and its OK tap is what binds the mail.
            foreach (var (mail, password, confirm, alerts) in new[] {
                ("", "", "", "110"), ("a@b", "abcd123", "abcd123", "110"), ("a.b@c", "abcd1234567890123", "x", "111"),
                ("a@b.com", "abcd-123", "abcd-123", "010"), ("a@b.com", "abcd1234", "abcd1235", "001"), ("a@b.com", "abcd1234", "abcd1234", "000") })
            {
                Player.TypeText("LoginScene.SettingMenu.MailBox.inputField", mail);
                Player.TypeText("LoginScene.SettingMenu.PasswordBox.inputField", password);
                Player.TypeText("LoginScene.SettingMenu.FollowCheckBox.inputField", confirm);
                Player.Tap("LoginScene.SettingMenu.BindMailBlock.OkButton");
                Assert.Equal(alerts, string.Concat(boxes.Select(a => a.activeSelf ? 1 : 0)));
            }
            // The wait lets the bind request from the final row reach the server before its record
            // is checked.
            Player.Wait(2f);
            Assert.Equal("a@b.com", Server.FindAccount(userId).Mail);
            Assert.Contains("accountValue: a@b.com", Player.Shown());
            Player.Tap("LoginScene.SettingMenu.ApplicationButton");
            Assert.Contains("versionValue: 1.0.1.0", Player.Shown());
            var uid = userId.Split('-');   // the block breaks the line at the second dash
            // For an id "aa-bb-cc-dd", the expected text is "userId: aa-bb\ncc-dd".
            Assert.Contains("userId: " + uid[0] + "-" + uid[1] + "\n" + string.Join("-", uid.Skip(2)), Player.Shown());
            Player.Tap("LoginScene.SettingMenu.ApplicationBlock.BackButton");
            Player.Tap("LoginScene.SettingMenu.BackButton");
            Assert.False(Login.settingMenu.self.activeSelf);

            // The data folder is pointed at an empty subfolder, so the next launch finds no
            // account file and makes a new guest. Logging in by mail must then switch back to the
            // bound account, and the final relaunch in that folder must keep it.
            Environment.SetEnvironmentVariable("STANDIN_DATA_DIR", Path.Combine(DataDir, "fresh"));
            LaunchToLoginMenu();
            Assert.NotEqual(userId, UserId);
            Player.Tap("LoginScene.LoginMenu.SettingButton");
            Player.Tap("LoginScene.SettingMenu.LoginButton");
            Player.TypeText("LoginScene.SettingMenu.MailBox.inputField", "a@b.com");
            Player.TypeText("LoginScene.SettingMenu.PasswordBox.inputField", "abcd1234");
            Player.Tap("LoginScene.SettingMenu.LoginBlock.OkButton");
            Player.Wait(12f);
            Assert.Equal(userId, UserId);
            Assert.Equal("a@b.com", ApiController.GetInstance().GetCurrentLoginMail());
            Assert.True(Login.loginMenu.self.activeSelf);
            LaunchToLoginMenu();
            Assert.Equal(userId, UserId);
        }

        [Fact]
        public void ComingBackAfterMoreThanAnHourLogsInAgain()
        {
            LaunchToLoginMenu();
            var certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            Player.Focus(false);
            // Moving the stored unfocus time back 3601 seconds makes regaining focus look like a
            // return after more than 3600 seconds without waiting in real time.
            Set(Login, "unforcusTime", Get<int>(Login, "unforcusTime") - 3601);
            Player.Focus(true);
            Player.Wait(12f);
            Assert.NotEqual(certificate, ApiController.GetInstance().GetCurrentLoginCertificate());
            // The new certificate must be the one the server now records, showing the refocus made
            // a full login rather than a local change.
            Assert.Equal(Server.FindAccount(UserId).Certificate, ApiController.GetInstance().GetCurrentLoginCertificate());
            Assert.True(Login.loginMenu.self.activeSelf);
        }
    }
}
