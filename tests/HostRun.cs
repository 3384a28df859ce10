using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh run of the game through the console host: a new world, its own data folder, the
/// repo root as working directory (as the host runs), the player's actions as typed lines.</summary>
public sealed class HostRun
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Player Player;
    public readonly string DataPath;

    /// <summary>The checkout this file was built from (tests/ is one level below its root).</summary>
    public static string RepoRoot { get { return Path.GetDirectoryName(Path.GetDirectoryName(ThisFile())); } }

    private static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    public HostRun(string platform = "pc", bool editor = false, string dataPath = null, Action beforeStart = null)
    {
        Directory.SetCurrentDirectory(RepoRoot);
        EngineHost.Reset();
        Debug.PrintLogs = false;
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "hostrun-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = DataPath;
        Application.platform = Program.Platform(platform);
        Application.isEditor = editor;
        // SaveService keeps the first data folder it sees for the process, as the engine's is fixed for one.
        typeof(SaveService).GetField("_persistentDataPaths", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        beforeStart?.Invoke();
        Player = new Player(Output);
        Player.Start();
    }

    public HostRun Do(params string[] lines)
    {
        foreach (string line in lines) Player.Do(line);
        return this;
    }

    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
