/*
 * Plays whole battles through the UI the way a person would: each test edits a player account held
 * by Server, relaunches to the home menu, opens a story stage or the computer challenge by tapping
 * named buttons, and then asserts on the battle scene's menus, pieces and saved progress. Board
 * play goes through Tap, which waits for blue's open turn before each tap and turns "x,y" cells
 * and "bN" bench slots into Grid and RestDeck indices. PlayOnce is a small scripted player that
 * scores every jump, step and bench placement with Exposed and Threat and taps the best one.
 * PlayToTheEnd alternates it with red turns and checks that each red turn moved at most one red
 * piece, to a cell it could reach. WaitFor advances the engine in bounded bursts, so every wait
 * ends even when its condition never holds. Seeds go to UnityEngine.Random before a battle opens,
 * and the theories pair given seeds with given results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChessBattleScene;
using ChessBattleScene.BattleMenu;
using Common.Api;
using Common.Datacache;
using Common.Stage;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Story stages and the computer challenge, started from the home menu and played by taps.</summary>
    public class BattleTests : Game
    {
        static MainController Battle => MainController.GetInstance();
        static ElfGroup Elves => Battle.battleMenu.GetElfGroup();
        static StartScene.HomeMenu.MainController Home => StartScene.HomeMenu.MainController.GetInstance();
        static RestDeckMenu Deck(Team team) => Battle.battleMenu.GetDeckMenuByTeam(team);
        /// <summary>
        /// True only while the menu object is active and its Animator's layer 0 is in the named
        /// state; the result menus are checked this way with "PlayAsPvE".
        /// </summary>
        static bool Plays(GameObject menu, string state) => menu.activeSelf && menu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        static bool Over => Battle.victoryMenu.self.activeSelf || Battle.loseMenu.self.activeSelf;
        /// <summary>
        /// Blue's round alone is not enough: the battle menu's mask Image must also have stopped
        /// catching raycasts, which the tests take as the board being open to taps.
        /// </summary>
        static bool BlueTurn => Battle.roundMenu.GetCurrentRoundTeam() == Team.Blue && !Battle.battleMenu.mask.GetComponent<Image>().raycastTarget;
        /// <summary>
        /// Off-board coordinates give null, so callers can probe neighbours freely; the board is 5
        /// columns (x 0..4) by 7 rows (y 0..6), blue heading for row 6 and red for row 0.
        /// </summary>
        static Elf At(int x, int y) => x < 0 || x > 4 || y < 0 || y > 6 ? null : Elves.GetElfByPosition(x, y)?.GetComponent<Elf>();
        /// <summary>
        /// Serves both as a tap token and as a location snapshot: a knocked-out piece reads
        /// "bench", any other its board cell, e.g. "2,3".
        /// </summary>
        static string Place(Elf e) => e.GetIsKnockOut() ? "bench" : e.GetPosition().x + "," + e.GetPosition().y;
        /// <summary>
        /// A team's pieces on the board, followed by those in its bench deck.
        /// </summary>
        static List<Elf> Pieces(Team team) => Elves.GetAllElfByTeam(team).Concat(Deck(team).GetAllElfInDeck()).ToList();

        /// <summary>
        /// The first launch gives ApiController a current user id whose account is edited in place;
        /// the second launch lets login and StartButton run with the edited terms, name, chapter
        /// and stage. The account is returned so tests can later assert on its chapter, stage and
        /// gold.
        /// </summary>
        Account StartHome(int chapter, int stage)
        {
            LaunchToLoginMenu();
            var account = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            (account.AcceptTerms, account.Name, account.Chapter, account.Stage) = (true, "Ann", chapter, stage);
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            Player.Wait(3f);
            return account;
        }

        /// <summary>
        /// Always taps chapter button 0, so only chapter 0 stages are reached; stage is the stage
        /// button's index. Without skipTalk the start talk stays up for the caller to inspect.
        /// </summary>
        static void OpenStage(int stage, bool skipTalk = true)
        {
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvEBattleButton");
            Player.Tap("StartScene.HomeMenu.PvEMenu.ChapterButton", "OnClicked", 0);
            Player.Tap("StartScene.HomeMenu.PvEMenu.StageButton", "OnClicked", stage);
            Player.Wait(8f);
            if (skipTalk) { Player.Tap("ChessBattleScene.StoryMenu.SkipButton"); Player.Wait(2f); }
        }

        /// <summary>
        /// The seed is set before the challenge buttons are tapped, so it is in place while the
        /// battle scene sets up its teams.
        /// </summary>
        static void OpenChallenge(int seed)
        {
            UnityEngine.Random.InitState(seed);
            Player.Tap("StartScene.HomeMenu.PlayMenu.PvABattleButton");
            Player.Tap("StartScene.HomeMenu.PvACheckMenu.BattleButton");
            Player.Wait(8f);
        }

        /// <summary>
        /// Checks at most 600 times with EngineHost.Step(5) between checks and returns the
        /// condition's final value, so false means the wait timed out and callers must test the
        /// result.
        /// </summary>
        static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) EngineHost.Step(5);
            return done();
        }

        /// <summary>Taps board cells ("x,y") and blue bench slots ("b0") on the player's turns, as the player does.</summary>
        static void Tap(string taps)
        {
            // Before each token it waits for the game to end or for blue's open turn, and it stops
            // on a game over or a timed-out wait. "bN" toggles bench slot N; "x,y" clicks Grid
            // cell x + (6 - y) * 5, so row 6 holds cells 0 to 4: "0,1" is cell 25 and "2,6" is
            // cell 2. Only one-digit coordinates are read.
            foreach (var t in taps.Split(' '))
                if (!WaitFor(() => Over || BlueTurn) || Over) return;
                else if (t[0] == 'b') Player.Tap("ChessBattleScene.BattleMenu.RestDeck", "OnToggle", t[1] - '0');
                else Player.Tap("ChessBattleScene.BattleMenu.Grid", "OnClicked", t[0] - '0' + (6 - (t[2] - '0')) * 5);
        }

        /// <summary>Whether a red piece could jump a blue piece standing at (x, y) once (fx, fy) is left.</summary>
        static bool Exposed(int x, int y, int fx, int fy) => y > 0 && Enumerable.Range(-1, 3).Any(dx => At(x + dx, y + 1)?.GetTeam() == Team.Red
            && x - dx >= 0 && x - dx <= 4 && (At(x - dx, y - 1) == null || (x - dx, y - 1) == (fx, fy)));

        /// <summary>How much a blue piece at (x, y) would threaten red pieces: the king most, then those near the blue home rows.</summary>
        static int Threat(int x, int y) => Enumerable.Range(-1, 3).Sum(dx => At(x + dx, y + 1)?.GetTeam() == Team.Red
            && x + 2 * dx >= 0 && x + 2 * dx <= 4 && y < 5 && At(x + 2 * dx, y + 2) == null ? (At(x + dx, y + 1).IsKing() ? 40 : 28 - 3 * y) : 0);

        /// <summary>One player turn by taps: a jump (at the king first), else the best-scored step forward or bench piece.</summary>
        static string PlayOnce()
        {
            // Only operable blue pieces are considered. A jump scores 9999 when the piece in the
            // midpoint cell is the red king, else 100, and loses 50 when its landing cell would be
            // exposed once the jumper's own cell is empty.
            var blue = Elves.GetAllBlueTeamElf().Where(e => e.IsOperable()).ToList();
            // A step scores 2y for a non-king, plus 20 on row 6, or 5000 on row 6 and -20
            // elsewhere for the king. It then adds Threat at the target, loses 50 if the target is
            // exposed, and loses 30 for each other blue board piece that is safe now but exposed
            // once this piece leaves. For example, a plain step to (2,4) with no threats scores 8.
            // Steps onto row 6 are counted as touchdowns.
            var options = blue.SelectMany(e => e.GetJumpRange().Select(p => (score: At((e.GetPosition().x + p.x) / 2, (e.GetPosition().y + p.y) / 2).IsKing() ? 9999
                    : 100 - (Exposed(p.x, p.y, e.GetPosition().x, e.GetPosition().y) ? 50 : 0), kind: "jump", taps: Place(e) + " " + p.x + "," + p.y)))
                .Concat(blue.SelectMany(e => e.GetMoveRange().Select(p => (score: (e.IsKing() ? (p.y == 6 ? 5000 : -20) : p.y * 2 + (p.y == 6 ? 20 : 0))
                    + Threat(p.x, p.y) - (Exposed(p.x, p.y, e.GetPosition().x, e.GetPosition().y) ? 50 : 0) - 30 * blue.Count(o => o != e && !o.GetIsKnockOut()
                    && !Exposed(o.GetPosition().x, o.GetPosition().y, -1, -1) && Exposed(o.GetPosition().x, o.GetPosition().y, e.GetPosition().x, e.GetPosition().y)),
                    kind: p.y == 6 ? "touchdown" : "move", taps: Place(e) + " " + p.x + "," + p.y)))).ToList();
            // Only the first bench slot holding an operable piece is offered. Each cell in blue's
            // go-back range scores 3 + y + Threat, less 50 if exposed, with no cell being left.
            int slot = Deck(Team.Blue).allDeck.ToList().FindIndex(d => d.GetComponent<RestDeck>().GetStoredElf()?.GetComponent<Elf>().IsOperable() == true);
            if (slot >= 0) options.AddRange(Battle.battleMenu.elfGoBack.GetGoBackRange(Team.Blue).Select(p =>
                (score: 3 + p.y + Threat(p.x, p.y) - (Exposed(p.x, p.y, -1, -1) ? 50 : 0), kind: "place", taps: "b" + slot + " " + p.x + "," + p.y)));
            // OrderByDescending keeps build order among equal scores, so ties go to jumps, then
            // steps, then placements, each in the order the game lists them.
            var best = options.OrderByDescending(o => o.score).First();
            // The destination is tapped a second time, so "2,2 3,3" is played as "2,2 3,3 3,3",
            // the same shape as the fixed tap strings in the other tests.
            Tap(best.taps + best.taps.Substring(best.taps.LastIndexOf(' ')));
            return best.kind;
        }

        /// <summary>Plays until the game ends; each computer turn must move one red piece to a cell it could reach
        /// (a jump when one exists, else a step forward or a bench piece onto the red home rows; a step onto row 0 scores).</summary>
        static Dictionary<string, int> PlayToTheEnd()
        {
            // Counts each blue action by the kind PlayOnce reports, plus checked red turns under
            // "red".
            var done = new Dictionary<string, int> { ["move"] = 0, ["jump"] = 0, ["place"] = 0, ["touchdown"] = 0, ["red"] = 0 };
            // At most 80 blue turns are played; the loop also ends once the game is over or blue's
            // turn does not come back in time.
            for (int turn = 0; turn < 80 && WaitFor(() => Over || BlueTurn) && !Over; turn++)
            {
                int redLife = Pieces(Team.Red).Sum(e => e.GetCurrentLife());
                string kind = PlayOnce();
                done[kind]++;
                // The checks below need red on turn, so a game ended by blue's move, or a red turn
                // that never starts, ends play.
                if (!WaitFor(() => Over || Battle.roundMenu.GetCurrentRoundTeam() == Team.Red) || Over) break;
                // A touchdown must have lowered the red side's total life, bench included.
                if (kind == "touchdown") Assert.True(Pieces(Team.Red).Sum(e => e.GetCurrentLife()) < redLife);
                var range = Battle.battleMenu.elfMoveRange;
                // When any red board piece can jump, only jumps count as legal for red, and bench
                // pieces have nowhere to go.
                bool mustJump = Elves.GetAllRedTeamElf().Any(e => range.GetJumpRange(e).Count > 0);
                // Each red piece's legal cells as "x,y" strings: bench pieces may go to red's
                // go-back range, and board pieces to their move range, or to their jump range when
                // a jump is forced.
                var reach = Pieces(Team.Red).ToDictionary(e => e, e => (e.GetIsKnockOut() ? (mustJump ? new List<PositionData>()
                    : Battle.battleMenu.elfGoBack.GetGoBackRange(Team.Red)) : mustJump ? range.GetJumpRange(e) : range.GetMoveRange(e)).Select(p => p.x + "," + p.y).ToList());
                // Where every red piece stood, taken as soon as red's round begins.
                var before = reach.Keys.ToDictionary(e => e, Place);
                WaitFor(() => Over || BlueTurn);
                // b.Key != null goes through UnityEngine.Object's fake null, so a piece destroyed
                // during red's turn is left out.
                var moved = before.Where(b => b.Key != null && Place(b.Key) != b.Value).Select(b => b.Key).ToList();
                // Exactly one red piece must have moved whenever any red piece had a legal cell,
                // and none otherwise.
                Assert.Equal(reach.Values.Any(r => r.Count > 0) ? 1 : 0, moved.Count);
                if (moved.Count == 0) continue;
                // The moved piece must stand on one of its legal cells; a piece that could step
                // onto row 0 is accepted wherever it ends.
                Assert.True(reach[moved[0]].Contains(Place(moved[0])) || reach[moved[0]].Any(p => p.EndsWith(",0")), Place(moved[0]));
                done["red"]++;
            }
            return done;
        }

        [Fact]
        public void StoryStage00IsTalkedSkippedWonByPlacingAndOpensTheNextStage()
        {
            var account = StartHome(0, 0);
            // The start talk is left running so it can be checked before it is skipped.
            OpenStage(0, skipTalk: false);
            Assert.Equal(Base.Config.BattleSceneIndex, Player.SceneIndex);
            Assert.True(Battle.storyMenu.self.activeSelf);
            Assert.Contains(Battle.storyMenu.content.GetComponent<Text>().text, Enumerable.Range(0, 8).Select(i => StageDataController.GetInstance().GetStartTalkContent(0, 0, i)));
            var text = Battle.storyMenu.content.GetComponent<Text>();
            var line = text.text;
            // Waits for the talk to move on to another line by itself, so the skip below happens
            // mid-talk.
            WaitFor(() => text.text != line);
            Player.Tap("ChessBattleScene.StoryMenu.SkipButton");
            float skipped = Time.time;
            Assert.False(Battle.storyMenu.self.activeSelf);
            // Each side starts with a single bench piece, and the one blue placement of b0 at 0,1
            // is all the play before the end talk.
            Assert.Equal((1, 1), (Deck(Team.Blue).GetAllElfInDeck().Count, Deck(Team.Red).GetAllElfInDeck().Count));
            Tap("b0 0,1 0,1");
            // Past the time of the start talk's skipped line, the end talk's line is still shown.
            Player.Wait(skipped + 3.5f - Time.time);
            Assert.Equal("0,1", Place(Elves.GetAllBlueTeamElf().Single()));
            // The end talk comes first, and the victory menu stays hidden until that talk is
            // skipped.
            Assert.Equal(StageDataController.GetInstance().GetEndTalkContent(0, 0, 0), text.text);
            Assert.True(Battle.storyMenu.self.activeSelf && !Battle.victoryMenu.self.activeSelf);
            Player.Tap("ChessBattleScene.StoryMenu.SkipButton");
            Assert.False(Battle.storyMenu.self.activeSelf);
            Assert.True(Plays(Battle.victoryMenu.self, "PlayAsPvE"));
            Assert.Equal("<color=orange>+100</color>", Battle.victoryMenu.moneyValueObj.GetComponent<Text>().text);
            // The server account moves to stage 1 with 100 more gold, and the client's cached game
            // data must match it.
            Assert.Equal((0, 1, Server.StartGold + 100), (account.Chapter, account.Stage, account.Gold));
            var user = DatacacheController.GetInstance().gameData;
            Assert.Equal((0, 1, account.Gold), (user.user.chapter, user.user.stage, user.money.gold));
            Player.Tap("ChessBattleScene.VictoryMenu.OkButton");
            Player.Wait(6f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            Assert.True(Home.pveMenu.stageMenu.activeSelf);
            var stages = Enumerable.Range(0, 3).Select(i => (StartScene.HomeMenu.PvEMenu.StageButton)Player.Find("StartScene.HomeMenu.PvEMenu.StageButton", i));
            // After clearing stage 0, the first two stage buttons are unlocked and the third stays
            // locked.
            Assert.Equal(new[] { false, false, true }, stages.Select(s => s.lockMark.activeSelf));
        }

        /// <summary>The last stage of chapter 0 against the computer: won, it unlocks PvP (the message shows once); lost, nothing is passed.</summary>
        [Theory]
        [InlineData(3, true)]
        [InlineData(2, false)]
        public void LastTutorialStageIsPlayedToTheEnd(int seed, bool won)
        {
            // Chapter 0, stage 6, with the seed set before the stage opens; the InlineData pairs
            // seed 3 with a win and seed 2 with a loss.
            var account = StartHome(0, 6);
            UnityEngine.Random.InitState(seed);
            OpenStage(6);
            var done = PlayToTheEnd();
            // The game played must include every blue action kind and at least one checked red
            // turn.
            Assert.All(new[] { "move", "jump", "place", "touchdown", "red" }, k => Assert.True(done[k] > 0, k));
            Assert.Equal(won, Elves.IsRedTeamKingDead());
            Assert.Equal(!won, Elves.IsBlueTeamKingDead());
            Assert.True(Plays(won ? Battle.victoryMenu.self : Battle.loseMenu.self, "PlayAsPvE"));
            // A win moves the account to chapter 1, stage 0; a loss leaves it at chapter 0, stage
            // 6.
            Assert.Equal((won ? 1 : 0, won ? 0 : 6), (account.Chapter, account.Stage));
            Player.Tap(won ? "ChessBattleScene.VictoryMenu.OkButton" : "ChessBattleScene.LoseMenu.OkButton");
            Player.Wait(6f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            Assert.Equal(won, Home.messageMenu.self.activeSelf);
            Assert.Equal(won, Home.playMenu.pvpBattleButton.activeSelf);
            if (!won) return;
            // After a relaunch the unlock message is not shown again, while the PvP button stays.
            LaunchToLoginMenu();
            Player.Tap("StartButton");
            Player.Wait(3f);
            Assert.False(Home.messageMenu.self.activeSelf);
            Assert.True(Home.playMenu.pvpBattleButton.activeSelf);
        }

        [Fact]
        public void ComputerChallengeHasRandomTeamsNoTalkAndEndsByKillingTheKing()
        {
            // A chapter 1 account opens the computer challenge.
            var account = StartHome(1, 0);
            OpenChallenge(3);
            Assert.False(Battle.storyMenu.self.activeSelf);
            Assert.True(BlueTurn);
            Assert.Equal(1, ChessBattleScene.DataController.GetInstance().GetCurrentRound());
            // Six bench pieces a side, no story talk, and blue acting first in round 1.
            Assert.Equal((6, 6), (Deck(Team.Blue).GetAllElfInDeck().Count, Deck(Team.Red).GetAllElfInDeck().Count));
            var done = PlayToTheEnd();
            Assert.True(done["red"] > 0);
            Assert.True(LogHas("StartCount timer Red"));   // the computer's turns run the red clock
            Assert.True(Elves.IsRedTeamKingDead());
            Assert.True(Plays(Battle.victoryMenu.self, "PlayAsPvE"));
            // Winning the challenge leaves chapter, stage and gold unchanged.
            Assert.Equal((1, 0, Server.StartGold), (account.Chapter, account.Stage, account.Gold));
            Player.Tap("ChessBattleScene.VictoryMenu.OkButton");
            Player.Wait(6f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
        }

        /// <summary>Each skill trigger family, on a tutorial stage whose pieces are swapped for ones with such a skill.</summary>
        [Theory]
        [InlineData(2, 13, 3, "2,2 4,4 4,4", true, 3, 4)]   // AIGrow: +1 attack after an attack
        [InlineData(2, 10, 3, "2,2 4,4 4,4", true, 4, 2)]   // KillGrowAttack: +2 attack after a kill
        [InlineData(2, 5, 56, "2,2 4,4 4,4", true, 2, 1)]   // RushBomb: on death, 2 damage to a random enemy
        [InlineData(4, 48, 3, "2,4 2,5 2,5 2,5 2,6 2,6", true, 2, 4)] // FrogGrow: +1 attack, +2 life on touchdown
        [InlineData(0, 40, 3, "b0 0,1 0,1", true, 1, 1)]    // HurtSelfMore: 2 damage to itself when placed
        [InlineData(2, 5, 27, "2,2 4,4 4,4", false, 4, 4)]  // WaterMana: attack follows life when its life changes
        public void SkillsFireOnTheirTriggers(int stage, int blueType, int redType, string taps, bool blueChecked, int attack, int life)
        {
            // The account is at chapter 0, stage 5, and the stages used below (0, 2 and 4) are
            // opened from it.
            StartHome(0, 5);
            // The stage's data is edited before it opens, giving its first blue and first red
            // pieces the type ids under test, so the fixed taps set off that skill.
            var data = StageDataController.GetInstance().GetStageData(0, stage);
            (data.playerStageElfData[0].typeId, data.enemyStageElfData[0].typeId) = (blueType, redType);
            OpenStage(stage);
            Tap(taps);
            Player.Wait(3f);
            // Single needs exactly one piece of that type on the checked side, board or bench; its
            // attack and life after the taps are compared.
            var piece = Pieces(blueChecked ? Team.Blue : Team.Red).Single(e => e.GetTypeId() == (blueChecked ? blueType : redType));
            Assert.Equal((attack, life), (piece.GetCurrentAttack(), piece.GetCurrentLife()));
        }

        [Fact]
        public void SettingsPauseToggleSoundsHelpHintsAndSurrender()
        {
            StartHome(0, 0);
            OpenStage(0);
            // Opening settings pauses the game (timeScale 0), and closing it by its mask resumes
            // it.
            Player.Tap("ChessBattleScene.BattleMenu.SettingButton");
            Assert.True(Battle.settingMenu.IsActive());
            Assert.Equal(0f, Time.timeScale);
            // One toggle each turns music and sound off, and the battle music stops.
            Player.Tap("ChessBattleScene.SettingMenu.MusicButton", "OnToggle");
            Player.Tap("ChessBattleScene.SettingMenu.SoundButton", "OnToggle");
            Assert.False(DatacacheController.GetInstance().IsMusicOn() || DatacacheController.GetInstance().IsSoundOn());
            Assert.False(PrepareScene.AudioController.GetInstance().battle01Music.isPlaying);
            Player.Tap("ChessBattleScene.SettingMenu.QAButton");
            Assert.True(Battle.qAMenu.self.activeSelf);
            Player.Tap("ChessBattleScene.QAMenu.Mask");
            Assert.False(Battle.qAMenu.self.activeSelf);
            Player.Tap("ChessBattleScene.SettingMenu.Mask");
            Assert.False(Battle.settingMenu.IsActive());
            Assert.Equal(1f, Time.timeScale);
            // The hint popup must close both through its OK button and by a tap on its mask.
            foreach (var close in new[] { "OkButton", "Mask" })
            {
                Player.Tap("ChessBattleScene.HintMenu.HintButton");
                Assert.True(Battle.hintMenu.block.activeSelf && Player.Shown().Contains("title: 召喚說明"));
                Player.Tap("ChessBattleScene.HintMenu." + close);
                Assert.False(Battle.hintMenu.block.activeSelf);
            }
            Player.Tap("ChessBattleScene.BattleMenu.SettingButton");
            // Surrendering loses the stage, and stage progress stays at 0.
            Player.Tap("ChessBattleScene.SettingMenu.SurrenderButton");
            Assert.True(Plays(Battle.loseMenu.self, "PlayAsPvE"));
            Player.Tap("ChessBattleScene.LoseMenu.OkButton");
            Player.Wait(6f);
            Assert.Equal(Base.Config.StartSceneIndex, Player.SceneIndex);
            Assert.Equal(0, DatacacheController.GetInstance().gameData.user.stage);
        }

        [Fact]
        public void ChallengeTurnTimerAlertsWithTenSecondsLeftThenLoses()
        {
            StartHome(1, 0);
            OpenChallenge(1);
            Assert.True(BlueTurn);
            var timer = Battle.battleMenu.blueRoundTimer.GetComponent<RoundTimer>();
            // Waits until blue's clock shows 11, e.g. 19 s when it shows 30; the alert must not be
            // up yet.
            Player.Wait(int.Parse(timer.GetCurrentCountNumberString()) - 11f);
            Assert.Equal("11", timer.GetCurrentCountNumberString());
            Assert.False(Battle.timeAlertMenu.IsActive());
            // One second later, with 10 left, the alert plays its Timer state and the game goes
            // on; after 10 more seconds the alert is gone and the battle is lost.
            Player.Wait(1f);
            Assert.True(Plays(Battle.timeAlertMenu.self, "Timer"));
            Assert.False(Over);
            Player.Wait(10f);
            Assert.False(Battle.timeAlertMenu.IsActive());
            Assert.True(Plays(Battle.loseMenu.self, "PlayAsPvE"));
        }
    }
}
