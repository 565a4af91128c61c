// Stand-in for the game's server: console entry point. Usage: GameServer PORT (listens on 127.0.0.1:PORT).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: GameServer PORT");
                return 2;
            }

            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("[GameServer] listening on http://127.0.0.1:" + port + "/ (real-name " +
                                  (server.RealNameOn ? "on" : "off") + ", tables " +
                                  (server.TablesPath ?? "none") + ")");

                var quit = new ManualResetEventSlim(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    quit.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
                quit.Wait();
            }
            return 0;
        }
    }
}
