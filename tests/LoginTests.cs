using System.IO;
using Common.Api;
using Common.Datacache;
using Host;
using Xunit;

namespace Tests
{
    public class LoginTests : Game
    {
        [Fact]
        public void FirstStartMakesAGuestAndShowsTheLoginMenu()
        {
            LaunchToLoginMenu();
            var userId = ApiController.GetInstance().GetCurrentUserId();
            var account = Server.FindAccount(userId);
            Assert.True(account.Confirmed);
            Assert.Equal(account.Gold, DatacacheController.GetInstance().GetGold());
            var file = File.ReadAllText(Common.FileIO.FileController.GetInstance().GetPersistentDataPath(ApiController.GetInstance().GetAccountInfoFilePath()));
            Assert.DoesNotContain(userId, file);
            Assert.True(LoginScene.MainController.GetInstance().loginMenu.self.activeSelf);
        }
    }
}
