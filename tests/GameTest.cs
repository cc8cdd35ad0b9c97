// The tests' world: one settings/stats server on a free loopback port, and a fresh game for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common.Utils;
using Gameplay;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
    protected static readonly string settingsFile = Path.GetTempFileName();
    protected static readonly List<string> serverLog = new List<string>();
    static readonly GameServer.Server server = StartServer();
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    static GameServer.Server StartServer() {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var s = new GameServer.Server(settingsFile);
        s.log = line => { lock (serverLog) serverLog.Add(line); };
        s.Start("http://127.0.0.1:" + port + "/");
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        return s;
    }

    protected GameTest() {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "settings.txt"), settingsFile, true);
        lock (serverLog) serverLog.Clear();
        Console.SetOut(output);
        // What a new process has: an empty world with the project's layers, and statics of the game back to their start.
        UnityEngine.Engine.Reset();
        MainScene.SetLayers();
        SessionInfo.Clear();
        TimeScaleHelper.value = 1;
        GameInput.get.ClearCurrentHold();
        Heyzap.HeyzapAds.ResetForTests();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() {
        Console.SetOut(console);
    }

    // A launch as the start does it, with the prefs kept in memory only.
    protected static void Launch(bool developer = false, string location = null) {
        Host.Setup(developer, location, null);
    }

    protected static string Do(params string[] commands) {
        string last = null;
        foreach (string c in commands) last = Host.Execute(c);
        return last;
    }

    protected string Log { get { return output.ToString(); } }

    // Frames until done holds, for at most that many seconds.
    protected static bool Until(Func<bool> done, float seconds = 40) {
        for (float t = 0; t < seconds && !done(); t += UnityEngine.Engine.frameTime) UnityEngine.Engine.Frame();
        return done();
    }

    // Lines as "stats <game> <event> (count N)"; the count runs over the whole test run.
    protected static bool ServerLogged(string start) {
        lock (serverLog) return serverLog.Exists(l => l.StartsWith(start));
    }
}
