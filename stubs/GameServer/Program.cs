// Stand-in for the game's settings and stats server: usage `GameServer <port> [settingsFile]`.
using System;
using System.IO;
using System.Threading;

namespace GameServer {
    public static class Program {
        public static int Main(string[] args) {
            int port = -1;
            string settings = Path.Combine(AppContext.BaseDirectory, "settings.txt");
            for (int i = 0; i < args.Length; i++) {
                if (port < 0) port = int.Parse(args[i]);
                else settings = args[i];
            }
            if (port < 0) {
                Console.Error.WriteLine("usage: GameServer <port> [settingsFile]");
                return 2;
            }
            string prefix = "http://127.0.0.1:" + port + "/";
            Server server = new Server(settings);
            server.Start(prefix);
            // Runs until standard input closes or Ctrl-C.
            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            Console.WriteLine("listening on " + prefix);
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
