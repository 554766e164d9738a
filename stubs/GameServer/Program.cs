// Stand-in for the game's server: GameServer.exe [port] [version] runs Server on 127.0.0.1 until killed
// (port: the argument, else STANDIN_SERVER_PORT, else 5055; version: the argument, else STANDIN_SERVER_VERSION, else 1.0.1.0).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STANDIN_SERVER_PORT");
            int port = string.IsNullOrEmpty(text) ? 5055 : int.Parse(text);
            string version = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("STANDIN_SERVER_VERSION");
            var server = new Server();
            if (!string.IsNullOrEmpty(version)) server.Version = version;
            server.Start(port);
            Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
