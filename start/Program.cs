// The start: sets up the main scene (or a location scene) and reads the user's commands from standard input.
using System;

/// <summary>
/// Exits with 2 after printing the usage line for any unknown word, and also for --location or
/// --prefs given last with no value after it, because the i + 1 &lt; args.Length check then fails.
/// </summary>
public static class Program {
    public static int Main(string[] args) {
        bool developer = false;
        string location = null, prefs = "game.prefs";
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--developer") developer = true;
            else if (args[i] == "--location" && i + 1 < args.Length) location = args[++i];
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else {
                Console.Error.WriteLine("usage: Start [--developer] [--location NAME] [--prefs FILE]");
                return 2;
            }
        }
        // The name is checked against MainScene.locations before Host.Setup runs, so an unknown
        // location exits with code 2 and lists the valid names.
        if (location != null && Array.IndexOf(MainScene.locations, location) < 0) {
            Console.Error.WriteLine("unknown location " + location + "; one of: " + string.Join(", ", MainScene.locations));
            return 2;
        }
        Host.Setup(developer, location, prefs);
        Console.WriteLine(Host.Help);
        string line;
        // Reading stops at end of input, where ReadLine gives null, or at a line that is "quit"
        // once trimmed; a null result from Execute prints nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            string output = Host.Execute(line);
            if (output != null) Console.WriteLine(output);
        }
        return 0;
    }
}
