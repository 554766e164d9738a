using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A game server stand-in on a free port and a fresh data folder for each test; the game starts as the host starts it.</summary>
    public abstract class Game : IDisposable
    {
        protected readonly GameServer.Server Server = new GameServer.Server();
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected Game()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server.Start(port);
            Environment.SetEnvironmentVariable("STANDIN_SERVER_ORIGIN", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("STANDIN_DATA_DIR", DataDir);
        }

        public void Dispose()
        {
            UnityEngine.EngineHost.Reset();
            Photon.Pun.PhotonStandIn.Reset();
            Server.Stop();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
