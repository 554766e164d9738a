using System;
using System.Linq;
using ChessBattleScene;
using ChessBattleScene.BattleMenu;
using Common.Api;
using Common.Datacache;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BattleTests : Game
    {
        readonly ITestOutputHelper output;
        public BattleTests(ITestOutputHelper output) { this.output = output; }

        static MainController Battle => MainController.GetInstance();
        static ElfGroup Elves => Battle.battleMenu.GetElfGroup();

        Account StartHome(Action<Account> setUp)
        {
            LaunchToLoginMenu();
            var account = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            account.AcceptTerms = true; account.Name = "Ann";
            setUp(account);
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            Player.Wait(3f);
            return account;
        }

        void Dump()
        {
            for (int y = 6; y >= 0; y--)
                output.WriteLine(y + " " + string.Concat(Enumerable.Range(0, 5).Select(x =>
                {
                    var o = Elves.GetElfByPosition(x, y);
                    if (o == null) return "  .   ";
                    var e = o.GetComponent<Elf>();
                    return (e.GetTeam() == Team.Blue ? " B" : " R") + e.GetTypeId().ToString("00") + (e.IsOperable() ? "*" : " ") + " ";
                })));
        }

        static void Cell(int x, int y) => Player.Tap("ChessBattleScene.BattleMenu.Grid", "OnClicked", x + (6 - y) * 5);

        static bool Over => Battle.victoryMenu.self.activeSelf || Battle.loseMenu.self.activeSelf;
        static bool BlueTurn => Battle.roundMenu.GetCurrentRoundTeam() == Team.Blue && !Battle.battleMenu.mask.GetComponent<Image>().raycastTarget;

        /// <summary>Waits until the player may act or the game is over.</summary>
        static bool WaitForBlue()
        {
            for (int i = 0; i < 60 && !Over; i++) { if (BlueTurn) return true; Player.Wait(0.5f); }
            return !Over && BlueTurn;
        }

        static Elf At(int x, int y) => x < 0 || x > 4 || y < 0 || y > 6 ? null : Elves.GetElfByPosition(x, y)?.GetComponent<Elf>();

        /// <summary>Whether a red piece could jump the blue piece at (x, y), with (fx, fy) left empty.</summary>
        static bool Exposed(int x, int y, int fx, int fy) => Enumerable.Range(-1, 3).Any(dx =>
            At(x + dx, y + 1)?.GetTeam() == Team.Red && x - dx >= 0 && x - dx <= 4 && y >= 1
            && (At(x - dx, y - 1) == null || (x - dx == fx && y - 1 == fy)));

        /// <summary>How much a blue piece at (x, y) would threaten to jump a red one: most for the king and pieces near the blue home rows.</summary>
        static int Threat(int x, int y) => Enumerable.Range(-1, 3).Sum(dx => At(x + dx, y + 1)?.GetTeam() == Team.Red && x + 2 * dx >= 0 && x + 2 * dx <= 4 && y + 2 <= 6
            && At(x + 2 * dx, y + 2) == null ? (At(x + dx, y + 1).IsKing() ? 40 : 10 + (6 - y) * 3) : 0);

        /// <summary>One player action by taps: a jump (the king first), else the safest step forward or a piece from the bench.</summary>
        void PlayOnce()
        {
            var blue = Elves.GetAllBlueTeamElf().Where(e => e.IsOperable()).ToList();
            var options = blue.SelectMany(e => e.GetJumpRange().Select(p => (score: At((e.GetPosition().x + p.x) / 2, (e.GetPosition().y + p.y) / 2).IsKing() ? 9999 : 100 - (Exposed(p.x, p.y, e.GetPosition().x, e.GetPosition().y) ? 50 : 0), from: e.GetPosition(), to: p, slot: -1)))
                .Concat(blue.SelectMany(e => e.GetMoveRange().Select(p => (score: (e.IsKing() ? (p.y == 6 ? 5000 : -20) : p.y * 2 + (p.y == 6 ? 20 : 0)) + Threat(p.x, p.y) - (Exposed(p.x, p.y, e.GetPosition().x, e.GetPosition().y) ? 50 : 0)
                    - blue.Count(o => o != e && o.GetPosition() != null && !Exposed(o.GetPosition().x, o.GetPosition().y, -1, -1) && Exposed(o.GetPosition().x, o.GetPosition().y, e.GetPosition().x, e.GetPosition().y)) * 30, from: e.GetPosition(), to: p, slot: -1))))
                .ToList();
            var decks = Battle.battleMenu.GetDeckMenuByTeam(Team.Blue).allDeck.Select(d => d.GetComponent<RestDeck>()).ToList();
            int slot = decks.FindIndex(d => d.GetStoredElf() != null && d.GetStoredElf().GetComponent<Elf>().IsOperable());
            if (slot >= 0) options.AddRange(Battle.battleMenu.elfGoBack.GetGoBackRange(Team.Blue).Select(p => (score: 3 + p.y + Threat(p.x, p.y) - (Exposed(p.x, p.y, -1, -1) ? 50 : 0), from: (Common.Datacache.PositionData)null, to: p, slot)));
            if (options.Count == 0) { output.WriteLine("nothing to do"); return; }
            var best = options.OrderByDescending(o => o.score).First();
            output.WriteLine((best.slot >= 0 ? "place " + best.slot : "from " + best.from.x + "," + best.from.y) + " -> " + best.to.x + "," + best.to.y + " score " + best.score);
            if (best.slot >= 0) Player.Tap("ChessBattleScene.BattleMenu.RestDeck", "OnToggle", best.slot);
            else Cell(best.from.x, best.from.y);
            Cell(best.to.x, best.to.y); Cell(best.to.x, best.to.y);
        }

        [Theory]
        [InlineData(3)]
        [InlineData(3, 1)]
        public void Challenge(int seed, int n = 0)
        {
            StartHome(a => a.Chapter = 1);
            UnityEngine.Random.InitState(seed);
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvABattleButton");
            Player.Tap("StartScene.HomeMenu.PvACheckMenu.BattleButton");
            Player.Wait(8f);
            int turns = 0;
            for (; turns < 60 && WaitForBlue(); turns++) { Dump(); PlayOnce(); }
            Player.Wait(5f);
            Dump();
            output.WriteLine("turns " + turns + " victory " + Battle.victoryMenu.self.activeSelf + " lose " + Battle.loseMenu.self.activeSelf);
            foreach (var l in EngineHost.Log.Where(l => !l.StartsWith("thread") && !l.StartsWith("get-") && !l.StartsWith("post-"))) output.WriteLine(l);
        }

        void OpenStage(int stage)
        {
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvEBattleButton");
            Player.Tap("StartScene.HomeMenu.PvEMenu.ChapterButton", "OnClicked", 0);
            Player.Tap("StartScene.HomeMenu.PvEMenu.StageButton", "OnClicked", stage);
            Player.Wait(8f);
            Player.Tap("ChessBattleScene.StoryMenu.SkipButton");
            Player.Wait(3f);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(5)]
        public void Stage06(int seed)
        {
            StartHome(a => a.Stage = 6);
            UnityEngine.Random.InitState(seed);
            OpenStage(6);
            int turns = 0;
            for (; turns < 60 && WaitForBlue(); turns++) { Dump(); PlayOnce(); }
            Player.Wait(5f);
            Dump();
            output.WriteLine("turns " + turns + " victory " + Battle.victoryMenu.self.activeSelf + " lose " + Battle.loseMenu.self.activeSelf);
            foreach (var l in EngineHost.Log.Where(l => !l.StartsWith("thread") && !l.StartsWith("get-") && !l.StartsWith("post-"))) output.WriteLine(l);
        }

        [Fact]
        public void StoryStage00()
        {
            var account = StartHome(a => { });
            try
            {
                Player.Tap("StartScene.HomeMenu.PlayMenu.PvEBattleButton");
                Player.Tap("StartScene.HomeMenu.PvEMenu.ChapterButton", "OnClicked", 0);
                Player.Tap("StartScene.HomeMenu.PvEMenu.StageButton", "OnClicked", 0);
                Player.Wait(8f);
                output.WriteLine("scene " + Player.SceneIndex);
                foreach (var s in Player.Shown()) output.WriteLine("shown " + s);
                Player.Tap("ChessBattleScene.StoryMenu.SkipButton");
                Player.Wait(3f);
                for (int i = 0; i < 35; i++) Assert.Same(Battle.battleMenu.GetCheckerboard().GetGridObject(i % 5, 6 - i / 5), Player.Find("ChessBattleScene.BattleMenu.Grid", i).gameObject);
                var decks = UnityEngine.Object.FindObjectsOfType<RestDeck>().Where(d => EngineHost.IsShown(d.gameObject)).ToList();
                foreach (var d in decks) output.WriteLine("deck " + d.team + " " + Array.IndexOf(Battle.battleMenu.GetDeckMenuByTeam(d.team).allDeck, d.gameObject) + " " + (d.GetStoredElf() != null));
                Player.Tap("ChessBattleScene.BattleMenu.RestDeck", "OnToggle", 0);
                Dump();
                Cell(0, 1); Dump();
                Cell(0, 1); Player.Wait(3f);
                foreach (var s in Player.Shown()) output.WriteLine("shown " + s);
                output.WriteLine("victory " + Battle.victoryMenu.self.activeSelf + " " + account.Chapter + "/" + account.Stage);
            }
            finally { foreach (var l in EngineHost.Log) output.WriteLine(l); }
        }
    }
}
