/*
 * Generates the database from the CSVs in a temporary copy of the data folders and compares it
 * table by table with the committed one. It also checks the game's data queries against a
 * generated database and reloads a saved game. Generate copies the CSVs, optionally edited, then
 * points the working directory, persistent path and editor flag at the copy so DataService(true)
 * writes there. Each test restores the working directory, clears SaveService's folder cache and
 * deletes its folder in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLite4Unity3d;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>SaveService keeps the first persistent folder it sees for the rest of the process (as a
    /// device would); a test with its own folder clears that.</summary>
    private static void ForgetPersistentPaths()
    {
        typeof(SaveService).GetField("_persistentDataPaths", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// The editor's generation job (DataService with generateDatabase, in editor mode) run in a copy of the
    /// project's data folders, so the committed database is left alone: every path it uses is relative to
    /// the working directory.
    /// </summary>
    private static DataService Generate(string root, Func<string, string, string> edit = null)
    {
        // INTERNAL_DB_FILES_PATH is relative, so the copy gets the same layout under root.
        string db = Path.Combine(root, DataService.INTERNAL_DB_FILES_PATH);
        Directory.CreateDirectory(db);
        foreach (string file in Directory.GetFiles(Path.Combine(HostRun.RepoRoot, DataService.INTERNAL_DB_FILES_PATH)))
        {
            string copy = Path.Combine(db, Path.GetFileName(file));
            // Without an edit every file is copied as is; with one, only the .csv files are
            // rewritten through it.
            if (edit == null || !file.EndsWith(".csv")) File.Copy(file, copy);
            else File.WriteAllText(copy, edit(Path.GetFileName(file), File.ReadAllText(file)));
        }
        // Created because the generated database is written under the streaming assets path
        // relative to root.
        Directory.CreateDirectory(Path.Combine(root, Application.streamingAssetsPath));
        // From here on every relative path resolves inside root; callers switch back to the
        // repository root in finally.
        Directory.SetCurrentDirectory(root);
        Application.persistentDataPath = Path.Combine(root, "data");
        ForgetPersistentPaths();
        // Set only for the constructor, and reset in finally even if it throws.
        Application.isEditor = true;
        // DatabaseManager.Awake fixes the culture before it makes the DataService (CSVLoader parses numbers with it).
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
        try { return new DataService(true); }
        finally { Application.isEditor = false; }
    }

    /// <summary>
    /// Compares two tables row by row as JSON, so row order and every serialized field must match.
    /// </summary>
    private static void Same<T>(SQLiteConnection expected, SQLiteConnection actual) where T : new()
    {
        Assert.Equal(expected.Table<T>().ToList().Select(r => JsonUtility.ToJson(r)), actual.Table<T>().ToList().Select(r => JsonUtility.ToJson(r)));
    }

    /// <summary>
    /// A fresh folder name on each call.
    /// </summary>
    private static string TempRoot() { return Path.Combine(Path.GetTempPath(), "dbgen-" + Guid.NewGuid().ToString("N")); }

    /// <summary>Also from the CSVs as a spreadsheet saves them, each ending in a newline, on a device whose
    /// numbers take a decimal comma.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheCommittedDatabaseIsTheOneTheCsvsMake(bool savedWithAFinalNewlineOnACommaLocale)
    {
        string root = TempRoot();
        CultureInfo device = CultureInfo.CurrentCulture;
        try
        {
            // Switches the thread to a culture that writes decimals with a comma; the original
            // culture is restored in finally.
            if (savedWithAFinalNewlineOnACommaLocale) CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            // The edit appends a newline to every CSV. The connection is closed so the generated
            // file can be opened below.
            Generate(root, savedWithAFinalNewlineOnACommaLocale ? (file, text) => text + "\n" : null).CloseConnection();
            string generated = Path.Combine(root, Application.streamingAssetsPath, "dealersLife.db");
            Assert.True(File.Exists(generated));
            SQLiteConnection mine = new SQLiteConnection(generated, SQLiteOpenFlags.ReadWrite, false);
            SQLiteConnection committed = new SQLiteConnection(
                Path.Combine(HostRun.RepoRoot, Application.streamingAssetsPath, "dealersLife.db"), SQLiteOpenFlags.ReadWrite, false);
            // Every table listed must come out identical to the committed one.
            Same<BaseItem>(committed, mine);
            Same<ItemContext>(committed, mine);
            Same<ItemPersonality>(committed, mine);
            Same<BaseShop>(committed, mine);
            Same<DirectEvent>(committed, mine);
            Same<Generality>(committed, mine);
            Same<Encounter>(committed, mine);
            Same<Dialogue>(committed, mine);
            Same<DialogueChoice>(committed, mine);
            Same<EncounterCondition>(committed, mine);
            Same<Article>(committed, mine);
            mine.Close();
            committed.Close();
        }
        finally
        {
            CultureInfo.CurrentCulture = device;
            Directory.SetCurrentDirectory(HostRun.RepoRoot);
            ForgetPersistentPaths();
            Directory.Delete(root, true);
        }
    }

    /// <summary>Choice ids reversed, so the table's order of a dialogue's choices is not their button order.</summary>
    private static string ReverseChoiceIds(string file, string text)
    {
        // Only DialogueChoice.csv changes; every other file keeps its text.
        if (file != "DialogueChoice.csv") return text;
        string[] lines = text.Split('\n');
        // Keeps the header line and replaces each row's first field with lines.Length - i. For
        // example, a header plus three rows gives the rows ids 3, 2 and 1.
        for (int i = 1; i < lines.Length; i++) lines[i] = (lines.Length - i) + lines[i].Substring(lines[i].IndexOf(','));
        return string.Join("\n", lines);
    }

    [Fact]
    public void TheGeneratedDatabaseAnswersTheGamesQueries()
    {
        string root = TempRoot();
        try
        {
            // Generated with reversed choice ids, so the loader must order choices by ButtonOrder
            // rather than by id.
            DataService data = Generate(root, ReverseChoiceIds);
            UnityEngine.Random.InitState(7);
            int[] holidayIds = { 313, 314, 346, 347, 348, 379, 380, 381, 382, 383, 384 };
            for (int i = 0; i < 200; i++)
            {
                // Cycles the casts 0 to 5, so each is drawn about 33 times in 200 rounds.
                Rarity rarity = (Rarity)(i % 6);
                // With all four flags false, every draw must match the asked rarity and avoid the
                // listed ids.
                BaseItem item = data.FindRandomBaseItemOfRarity(rarity, false, false, false, false);
                Assert.Equal(rarity, item.Rarity);
                Assert.DoesNotContain(item.Id, holidayIds);
            }
            // On Christmas the Christmas items join their rarity's draw.
            Assert.Contains(Enumerable.Range(0, 200).Select(i => data.FindRandomBaseItemOfRarity(Rarity.MYTHIC, true, false, false, false).Id), id => id == 313);

            // Contexts overlap the asked years; personalities last at least until the asked year.
            List<ItemContext> contexts = data.FindAllItemContextByRarityForYearRange(Rarity.RARE, 1950, 1960);
            // The expected set comes from the full table: a context for 1955 to 1970 overlaps 1950
            // to 1960, while one for 1961 to 1980 does not. The ids must also come back in the
            // table's order.
            Assert.Equal(data.GetAllItemContext().Where(c => c.Rarity == Rarity.RARE && c.YearMin <= 1960 && c.YearMax >= 1950).Select(c => c.Id), contexts.Select(c => c.Id));
            Assert.NotEmpty(contexts);
            Assert.Equal(data.GetAllItemPersonality().Where(p => p.Rarity == Rarity.EPIC && p.YearMax >= 1990).Select(p => p.Id),
                data.FindAllItemPersonalityByRarityForYearMin(Rarity.EPIC, 1990).Select(p => p.Id));

            List<EventCondition> conditions = new List<EventCondition> { EventCondition.NONE, EventCondition.CASH };
            // Fifty draws mix the two flags (positive on even i, in-window when i is a multiple of
            // 3). A null is allowed for a combination with no match, but any event returned must
            // satisfy both flags and the condition list.
            for (int i = 0; i < 50; i++)
            {
                DirectEvent e = data.FindRandomDirectEvent(conditions, i % 2 == 0, i % 3 == 0);
                Assert.True(e == null || (e.Positive == (i % 2 == 0) && e.InWindow == (i % 3 == 0) && conditions.Contains(e.Condition)));
            }
            Assert.NotNull(data.FindRandomDirectEvent(conditions, true, true));
            // An empty condition list matches no event.
            Assert.Null(data.FindRandomDirectEvent(new List<EventCondition>(), true, true));

            // Every encounter opens with one dialogue, its choices come in button order and lead to its own dialogues.
            Assert.NotEmpty(data.FindAllEncounter());
            foreach (Encounter encounter in data.FindAllEncounter())
            {
                Assert.Single(encounter.DialogueMap.Values, d => d.IsStart);
                foreach (Dialogue dialogue in encounter.DialogueMap.Values)
                {
                    Assert.Equal(dialogue.ChoiceList.Select(c => c.ButtonOrder).OrderBy(o => o), dialogue.ChoiceList.Select(c => c.ButtonOrder));
                    // Ids come out descending because ReverseChoiceIds reversed them, which shows
                    // the order follows ButtonOrder.
                    Assert.Equal(dialogue.ChoiceList.Select(c => c.Id).OrderByDescending(id => id), dialogue.ChoiceList.Select(c => c.Id));
                    // A next id of -1 is accepted; any other must name a dialogue of the same
                    // encounter.
                    Assert.All(dialogue.ChoiceList, c => Assert.True(c.NextDialogueId == -1 || encounter.DialogueMap.ContainsKey(c.NextDialogueId)));
                }
            }

            Assert.NotNull(data.FindBaseShop(1));
            for (int i = 0; i < 40; i++) Assert.NotNull(data.FindRandomArticle());
            Assert.Equal(Sex.Female, data.FindRandomGenerality(Sex.Female).Sex);
            data.CloseConnection();
        }
        finally
        {
            Directory.SetCurrentDirectory(HostRun.RepoRoot);
            ForgetPersistentPaths();
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ASavedGameLoadsBackAsTheSameGame()
    {
        // A pc run, with the folder cache cleared before it starts.
        new HostRun("pc", beforeStart: ForgetPersistentPaths);
        UnityEngine.Random.InitState(3);
        GameManager.Instance.StartNewGame();
        ShopManager.Instance.InitializeForNewGame();
        // One expert is hired as active staff; the second hire, with true, must come back among
        // the passive employees.
        ShopManager.Instance.Hire(NPCGeneratorService.generateNewEmployee(true, PCLevel.NOVICE, EmployeeType.EXPERT));
        ShopManager.Instance.Hire(NPCGeneratorService.generateNewEmployee(false, PCLevel.NOVICE, EmployeeType.LUCK), true);
        GameManager.Instance.Game.Earn(5000);
        // Starts day 1, which the loaded game must report.
        GameManager.Instance.StartNewDay();
        Game game = GameManager.Instance.Game;

        Assert.True(GameManager.Instance.SaveGame());
        Game loaded = SaveService.LoadGame();

        // The whole game must serialize identically; the asserts after it compare single fields.
        Assert.Equal(game.ToJson(), loaded.ToJson());
        Assert.Equal(game.Cash, loaded.Cash);
        Assert.Equal(1, loaded.Day);
        Assert.Equal(game.Shop.BaseShop.Id, loaded.Shop.BaseShop.Id);
        Assert.NotEmpty(loaded.Shop.InventoryList);
        Assert.Equal(game.Shop.InventoryList.Select(i => i.Id + "/" + i.Item.BaseItem.Id + "/" + i.Item.FinalPrice),
            loaded.Shop.InventoryList.Select(i => i.Id + "/" + i.Item.BaseItem.Id + "/" + i.Item.FinalPrice));
        Assert.Equal(EmployeeType.EXPERT, loaded.Shop.ActiveEmployees.Single().EmployeeType);
        Assert.Equal(EmployeeType.LUCK, loaded.Shop.PassiveEmployees.Single().EmployeeType);
        Assert.Equal(game.GameStats.GetStats(GameStatType.EARNINGS).GameTotal, loaded.GameStats.GetStats(GameStatType.EARNINGS).GameTotal);
        Assert.Equal(game.GameStats.GetStats(GameStatType.EXPENSES).GameTotal, loaded.GameStats.GetStats(GameStatType.EXPENSES).GameTotal);
        // Ensures the compared expenses total is not simply zero on both sides.
        Assert.True(loaded.GameStats.GetStats(GameStatType.EXPENSES).GameTotal > 0);
        // Cleared again so later tests resolve their own folder.
        ForgetPersistentPaths();
    }
}
