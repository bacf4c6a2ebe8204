// Stand-in for the game's server (a host that can't be had): HTTP on 127.0.0.1, port from data/server.conf.
// Usage: GameServer [dataDir [port]]  (port 0: a free one). Runs until Ctrl+C, the process is stopped, or a "quit" line on stdin.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = args.Length > 0 ? args[0] : Server.DefaultDataDir;
            var server = new Server(dataDir);
            int port = server.Start(args.Length > 1 ? int.Parse(args[1]) : -1);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Console.Out.Flush();
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim() == "quit") stop.Set();
                }
            }) { IsBackground = true }.Start();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
