using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A game server stand-in on a free port and a fresh data folder for each test; the game starts as the host starts it.</summary>
    public abstract class Game : IDisposable
    {
        protected readonly GameServer.Server Server = new GameServer.Server();
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly int Port;

        protected Game()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server.Start(Port);
            Environment.SetEnvironmentVariable("STANDIN_SERVER_ORIGIN", "http://127.0.0.1:" + Port);
            Environment.SetEnvironmentVariable("STANDIN_DATA_DIR", DataDir);
        }

        /// <summary>Starts the game as a new process would: no singletons left from an earlier run.</summary>
        protected void Launch()
        {
            // The game saves on threads of its own, queued by coroutines: give them a few real seconds' worth before quitting, as a player would.
            for (int i = 0; i < 10; i++) { System.Threading.Thread.Sleep(30); EngineHost.Run(0.5f); }
            EngineHost.Reset();
            Photon.Pun.PhotonStandIn.Reset();
            foreach (var type in typeof(Base.Config).Assembly.GetTypes())
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    if (field.Name == "instance" && !field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters) field.SetValue(null, null);
            Player.Start();
        }

        /// <summary>Launches and waits in the login scene until the player data is loaded.</summary>
        protected void LaunchToLoginMenu()
        {
            Launch();
            Player.Wait(12f);
        }

        protected static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        protected static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        protected static bool LogHas(string text) => EngineHost.Log.Any(l => l.Contains(text));

        public void Dispose()
        {
            EngineHost.Reset();
            Photon.Pun.PhotonStandIn.Reset();
            Server.Stop();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
