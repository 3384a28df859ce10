// The console host: does the part Unity's player does and no more. It builds each scene the game loads
// (Scenes.cs), runs the frame loop, and reads the player's actions, one a line, from standard input or a
// file. Options: --platform pc|android|ios (default pc), --editor, --data DIR (persistent data), --quiet,
// --set Type.field=value (an inspector value, set on that scene component before it wakes; repeatable).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = Console.In;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--platform": Application.platform = Platform(args[++i]); break;
                case "--editor": Application.isEditor = true; break;
                case "--data": Application.persistentDataPath = Path.GetFullPath(args[++i]); break;
                case "--quiet": Debug.PrintLogs = false; break;
                case "--set": Scenes.InspectorValues.Add(args[++i]); break;
                default: input = new StreamReader(args[i]); break;
            }
        }
        Player player = new Player(Console.Out);
        player.Start();
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            player.Do(line);
        return 0;
    }

    public static RuntimePlatform Platform(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "android": return RuntimePlatform.Android;
            case "ios": return RuntimePlatform.IPhonePlayer;
            case "pc": return RuntimePlatform.WindowsPlayer;
            default: return (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name, true);
        }
    }
}
