// The host: a console player that does what Unity and the game's scenes would. It runs frames and takes
// typed commands (one a line) as the user's clicks and typing; see Player.Execute and the README.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(server))
        {
            Console.Error.WriteLine("Set GAME_SERVER to the game server stand-in's address, e.g. GAME_SERVER=http://127.0.0.1:3005");
            Environment.Exit(2);
        }
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();

        var player = new Player(server);
        while (!StandIn.QuitRequested)
        {
            string line;
            if (lines.TryTake(out line)) Console.Write(player.Execute(line));
            else player.Frame();
        }
    }
}
