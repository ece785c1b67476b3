// Stand-in for the game's own server (not rebuilt): run as a program, it listens on 127.0.0.1 at GAME_SERVER_PORT (default 5080) until stopped.
using System;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main()
        {
            int port = 5080;
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(setting) && (!int.TryParse(setting, out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine("GAME_SERVER_PORT is not a port: " + setting);
                return 1;
            }

            var stopped = new ManualResetEventSlim();
            using (Server server = Server.Start(port))
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
                Console.WriteLine("Game server stand-in listening on " + server.Url);
                stopped.Wait();
            }
            return 0;
        }
    }
}
