/*
 * The example's start: the host that does the engine's part for the game's scripts. It loads
 * "izborSoba" as the engine loads scene 0, then reads commands from standard input, one a line,
 * until the input ends. The first argument is the persistentDataPath folder (default ./data).
 */
using System;
using System.IO;

public static class Program {
    public static void Main(string[] args) {
        string data = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(data);
        Host.Start(data);
        string line;
        while ((line = Console.ReadLine()) != null) {
            Host.Run(line);
        }
    }
}
