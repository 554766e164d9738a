/*
 * Tests the UNet matchmaking of MyNetworkManager inside a headless EngineHost. StartSearch loads
 * the battle scene in fake PvP mode, starts AutoFindMatch and runs two seconds; the tests then
 * inspect the engine log and the manager's state. One checks that an empty match list leads to
 * creating a match that then waits without being recreated; the other feeds a failed join and
 * expects the room to be blacklisted and the search to restart.
 */
using System.Collections.Generic;
using Common.Datacache;
using Common.Network;
using UnityEngine;
using UnityEngine.Networking.Types;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class UNetTests : Game
    {
        /// <summary>Opens the battle scene for a fake PvP match and lets the manager search for two seconds.</summary>
        MyNetworkManager StartSearch()
        {
            LaunchToLoginMenu();
            // The battle mode is set before the scene loads so the controllers read fake PvP from
            // the start.
            DatacacheController.GetInstance().battleData = new ChessBattleData { battleMode = BattleMode.FakePvP };
            // The controller types are registered for the scene index before LoadScene.
            EngineHost.SetScene(Base.Config.BattleSceneIndex, typeof(ChessBattleScene.MainController), typeof(MyNetworkManager));
            SceneManager.LoadScene(Base.Config.BattleSceneIndex);
            // Two engine steps run before the manager singleton is read.
            EngineHost.Step(2);

            var manager = MyNetworkManager.GetInstance();
            manager.AutoFindMatch();
            EngineHost.Run(2f);
            return manager;
        }

        [Fact]
        public void MatchSearchCreatesAMatchAndWaitsForTheOpponent()
        {
            var manager = StartSearch();
            Assert.True(LogHas("matches.Count 0"));
            Assert.True(LogHas("OnMatchCreate"));
            Assert.NotNull(manager.matchMaker);
            // The log length is noted here so only lines written during the 30-second run are
            // searched.
            int lines = EngineHost.Log.Count;

            EngineHost.Run(30f);
            Assert.False(manager.IsStopMatch());
            // After 30 seconds no opponent has joined and the search is still running.
            Assert.Equal(0, manager.GetPlayerNumberInMatch());
            Assert.DoesNotContain(EngineHost.Log.GetRange(lines, EngineHost.Log.Count - lines), l => l.Contains("CreateMatch") || l.Contains("RestartMatch"));
        }

        [Fact]
        public void AFailedJoinBlacklistsTheRoomAndSearchesAgain()
        {
            var manager = StartSearch();
            manager.JoinMatch((NetworkID)77);
            manager.OnMatchJoined(false, "", null);   // a failed join brings no match info
            EngineHost.Run(2f);
            // The failed room's ID string is the only entry in the failMatchHostName list.
            Assert.Equal(new[] { ((NetworkID)77).ToString() }, Get<List<string>>(manager, "failMatchHostName"));
            Assert.True(LogHas("RestartMatch"));
            Assert.False(manager.IsStopMatch());
        }
    }
}
