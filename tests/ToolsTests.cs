/*
 * Runs developer tools through HostRun, either on the repository's Assets or on an isolated
 * temporary copy of it. Each run gathers every message logged through
 * Application.logMessageReceived, and the tests assert on those lines and on the database files
 * left on disk. CopyAssets builds the folder and can edit it before the run. RunIn listens for
 * logs and changes the working directory through the HostRun callback. Its finally block always
 * removes the listener, clears Scenes.InspectorValues and returns to the repository root, so no
 * state leaks into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The developer's tools, run through the host as the editor runs them, each reading its report.</summary>
public class ToolsTests
{
    /// <summary>A temporary copy of the project's Assets folder (the game reads Assets/... from the working directory).</summary>
    private static string CopyAssets(Action<string> edit = null)
    {
        // The Guid in "N" format gives each call its own folder, so repeated runs never share
        // files.
        string root = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
        string from = Path.Combine(HostRun.RepoRoot, "Assets");
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps the subfolder layout, so a file under
            // Assets/Resources/Localization lands at root/Assets/Resources/Localization.
            string copy = Path.Combine(root, "Assets", Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // The edit runs only after every file is copied, so it can rewrite any of them.
        edit?.Invoke(root);
        return root;
    }

    /// <summary>Runs the host in the given folder and returns the log lines (Debug.Log, errors, exceptions).</summary>
    private static List<string> RunIn(string root, bool editor, string dataPath, params string[] actions)
    {
        List<string> log = new List<string>();
        // Plain Log messages are stored as bare text, and every other type gets a "[Type] "
        // prefix. The asserts rely on this when they match "[Error]" or "[Exception]
        // FormatException".
        Application.LogCallback listen = (text, stack, type) => log.Add(type == LogType.Log ? text : "[" + type + "] " + text);
        Application.logMessageReceived += listen;
        try
        {
            // With a null root the working directory is left unchanged, and the run uses the
            // repository itself.
            HostRun run = new HostRun("pc", editor, dataPath, () => { if (root != null) Directory.SetCurrentDirectory(root); });
            run.Do(actions);
        }
        finally
        {
            Application.logMessageReceived -= listen;
            // Clearing is needed because a test adds an inspector value before calling RunIn, and
            // that value would otherwise carry into the next run.
            Scenes.InspectorValues.Clear();
            Directory.SetCurrentDirectory(HostRun.RepoRoot);
        }
        return log;
    }

    private static string Db(string root) { return Path.Combine(root, "Assets", "StreamingAssets", "dealersLife.db"); }

    [Fact]
    public void AMalformedCsvRowStopsTheGenerationAndLeavesTheBundledDatabaseAsItWas()
    {
        string root = CopyAssets(r =>
        {
            string file = Path.Combine(r, DataService.INTERNAL_DB_FILES_PATH, "DirectEvent.csv");
            string[] lines = File.ReadAllLines(file);
            // Index 2 is the third line of the file. The test expects the ",Maybe," value to raise
            // a FormatException during generation.
            lines[2] = lines[2].Replace(",True,", ",Maybe,");
            File.WriteAllLines(file, lines);
        });
        string data = Path.Combine(root, "data");
        try
        {
            // The bundled bytes are read before the run so they can be compared with the file
            // afterwards.
            byte[] bundled = File.ReadAllBytes(Db(root));
            Scenes.InspectorValues.Add("DatabaseManager.generateDatabase=true");
            List<string> log = RunIn(root, true, data, "wait 1");

            Assert.Contains(log, l => l.StartsWith("[Exception] FormatException"));
            Assert.DoesNotContain("All CSV loaded on database!", log);
            Assert.DoesNotContain("Database generation completed!", log);
            // The failed generation must leave the bundled database byte-for-byte unchanged.
            Assert.Equal(bundled, File.ReadAllBytes(Db(root)));
            // The tables before the bad row were loaded; the bad table and those after it stayed empty.
            SQLiteConnection partial = new SQLiteConnection(Path.Combine(data, "dealersLife.db"), SQLiteOpenFlags.ReadWrite, false);
            Assert.NotEmpty(partial.Table<Article>().ToList());
            Assert.Empty(partial.Table<DirectEvent>().ToList());
            Assert.Empty(partial.Table<Encounter>().ToList());
            partial.Close();
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void OutsideTheEditorAChangedLocalDatabaseIsReplacedByTheBundledOne()
    {
        string data = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        string local = Path.Combine(data, "dealersLife.db");
        byte[] bundled = File.ReadAllBytes(Db(HostRun.RepoRoot));
        // Appending three bytes makes the local file differ from the bundled one, so a copy is
        // expected on start.
        File.WriteAllBytes(local, bundled.Concat(new byte[] { 1, 2, 3 }).ToArray());
        try
        {
            List<string> log = RunIn(null, false, data);

            Assert.Contains(log, l => l.StartsWith("Internal db copied to"));
            Assert.Equal(bundled, File.ReadAllBytes(local));
            // Finding base shop 1 shows that the database copied over can be queried.
            Assert.NotNull(DatabaseManager.Instance.GetDataService().FindBaseShop(1));

            // Same hash on the next start: no copy.
            log = RunIn(null, false, data);
            // The local file now matches the bundled one, so this second start must not copy
            // again.
            Assert.DoesNotContain(log, l => l.StartsWith("Internal db copied to"));
        }
        finally { Directory.Delete(data, true); }
    }

    [Fact]
    public void TheItemReportsCountsAddUpToTheItemsGenerated()
    {
        // A fixed seed makes the 200 generated items the same on every run.
        UnityEngine.Random.InitState(5);
        List<string> log = RunIn(null, false, null, "add MassiveItemTest go=true numberOfIterations=200");

        List<string> reports = log.Where(l => l.StartsWith("Generated 200 items for progressionLevel")).ToList();
        // One report is expected for each PCLevel value.
        Assert.Equal(Enum.GetValues(typeof(PCLevel)).Length, reports.Count);
        foreach (string report in reports)
        {
            // Each report line that starts with a word and a number becomes an entry, e.g.
            // "rareItemCount 12" gives n["rareItemCount"] = 12. ToDictionary throws if a name
            // appears twice.
            Dictionary<string, int> n = Regex.Matches(report, @"^(\w+) (\d+)", RegexOptions.Multiline)
                .ToDictionary(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));
            // Sum appends "ItemCount" to each name, so Sum("rare") reads n["rareItemCount"].
            int Sum(params string[] names) { return names.Sum(x => n[x + "ItemCount"]); }
            // Each of these groupings must account for all 200 items.
            Assert.Equal(200, Sum("modern", "in1800", "in1600", "in1000", "ancient"));
            Assert.Equal(200, Sum("common", "uncommon", "rare", "epic", "legendary", "mythic"));
            Assert.Equal(200, Sum("junk", "veryCheap", "cheap", "pricey", "expensive", "veryExpensive", "porcoddueExpensive"));
            Assert.Equal(200, Sum("zeroSpecialFeatures", "oneSpecialFeatures", "twoSpecialFeatures"));
            Assert.Equal(200, n["counterfeitItemCount"] + n["numberOfRealItem"]);
            Assert.True(n["minimumPrice"] <= n["averagePrice"] && n["averagePrice"] <= n["maximumPrice"]);
        }
    }

    [Fact]
    public void TheEncounterCheckReportsATextMissingFromTheLanguage()
    {
        // Index 1 skips the header row. Column 4 serves as the localization key, and column 0 is
        // the dialogue id in the expected message.
        string[] firstDialogue = CSVLoader.getLineValues(File.ReadAllLines(Path.Combine(HostRun.RepoRoot, DataService.INTERNAL_DB_FILES_PATH, "Dialogue.csv"))[1]);
        string key = firstDialogue[4];
        string root = CopyAssets(r =>
        {
            // Dropping lines that start with key= from every language file removes the key from
            // all languages.
            foreach (string language in Directory.GetFiles(Path.Combine(r, "Assets", "Resources", "Localization")))
                File.WriteAllLines(language, File.ReadAllLines(language).Where(l => !l.StartsWith(key + "=")));
        });
        try
        {
            List<string> log = RunIn(root, false, Path.Combine(root, "data"), "add EncounterDatabaseTest go=true");

            // Exactly one error line is expected, and it names both the key and the dialogue id.
            Assert.Equal(new[] { "[Error] Localization key " + key + " error in Dialogue id " + firstDialogue[0] },
                log.Where(l => l.StartsWith("[Error]")));
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void TheShopTableViewerStepsBackFromTheFirstItemToTheLast()
    {
        HostRun run = new HostRun();
        // The asserts read the Text component on the child "Text" of an object named ItemName,
        // which is created before the tool runs.
        GameObject itemName = new GameObject("ItemName");
        GameObject label = new GameObject("Text");
        label.transform.SetParent(itemName.transform);
        Text text = label.AddComponent<Text>();
        run.Do("add TestShopTable", "call TestShopTable ItemButton false");

        // Per the asserts, this single call makes the viewer show the last base item.
        BaseItem last = DatabaseManager.Instance.GetDataService().FindAllBaseItem().Last();
        Assert.Equal(TextManager.LocalizedItemName(last.Id), text.text);
        // The sprite on TestShopTable/ItemAsset/Body must match the SpriteName of that same last
        // item.
        Assert.Equal(last.SpriteName, GameObject.Find("TestShopTable/ItemAsset/Body").GetComponent<Image>().sprite.name);
    }
}
