/*
 * Checks the localization through full runs of the game. A language picked in its scene changes
 * the texts, survives a new run on the same data folder and reaches a new game. Until a language
 * is picked, the device language is used. Every text key the data tables and the visible encounter
 * outcomes produce must resolve in each language file. TextManager and LocalizationService are
 * reached through static members, so they read whatever the latest HostRun loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
    /// <summary>
    /// Each language is one .txt file in this folder. EveryKeyTheDataUsesIsInEveryLanguage takes
    /// the language names from these file names, so any .txt placed here counts as a language.
    /// </summary>
    private static readonly string LanguagesFolder = Path.Combine(HostRun.RepoRoot, "Assets", "Resources", "Localization");

    [Fact]
    public void PickingALanguageChangesTheTextsAndIsKeptAfterARestartAndGivenToTheNextGame()
    {
        HostRun run = new HostRun();
        // Read before the change, so the Italian text can be compared with it afterwards.
        string english = TextManager.Continue();

        // The waits let the scene finish loading before its name is read.
        run.Do("call MainMenuManager ChangeLanguageButton", "wait 3");
        Assert.Equal("AB_Localization", run.Scene);
        run.Do("call LocalizationCanvas ItButton");
        Transform markers = GameObject.Find("LocalizationCanvas").transform;
        // The picker's markers show the Italian one switched on and the English one switched off.
        Assert.True(markers.Find("itV").gameObject.activeSelf);
        Assert.False(markers.Find("enV").gameObject.activeSelf);
        run.Do("call LocalizationCanvas XButton", "wait 3");

        string italian = TextManager.Continue();
        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.NotEqual(english, italian);
        // A key missing from the chosen language comes back starting with ERROR_KEY_PREFIX. This
        // check keeps such an error text from passing as a real change.
        Assert.DoesNotContain(LocalizationService.ERROR_KEY_PREFIX, italian);

        // A second HostRun on the same data folder stands for a restart. The choice must come back
        // from what the first run stored there, since HostRun resets the host and SaveService's
        // remembered folder.
        HostRun again = new HostRun(dataPath: run.DataPath);
        Assert.Equal("Italian", LocalizationService.Instance.Localization);
        Assert.Equal(italian, TextManager.Continue());
        again.Do("wait 1", "call MainMenuManager StartGame false", "wait 1");
        Assert.Equal("Italian", GameManager.Instance.Game.Language);
    }

    [Fact]
    public void UntilChosenTheDeviceLanguageIsUsedIfOfferedElseEnglishAndAMissingKeyGivesTheErrorText()
    {
        // The finally block restores English whatever fails, because systemLanguage stays set for
        // the later tests in the process.
        try
        {
            Application.systemLanguage = SystemLanguage.Portuguese;
            new HostRun();
            Assert.Equal("Continuar", TextManager.Continue());
            // Following the device language stores no choice, so the option keeps its default id.
            Assert.Equal(OptionsService.DEFAULT_LOCALIZATION_ID, OptionsService.LocalizationId);

            // Japanese is not one of the offered languages, so the text falls back to English.
            Application.systemLanguage = SystemLanguage.Japanese;
            new HostRun();
            Assert.Equal("Continue", TextManager.Continue());
        }
        finally { Application.systemLanguage = SystemLanguage.English; }

        // Item id -7 has no key, so the error text is the prefix, a space, the key itemName-7 and
        // a closing bracket.
        Assert.Equal(LocalizationService.ERROR_KEY_PREFIX + " itemName-7]", TextManager.LocalizedItemName(-7));
    }

    /// <summary>The values of one column of a data file (quoted values may hold commas).</summary>
    private static IEnumerable<string> Column(string table, string column)
    {
        string[] lines = File.ReadAllLines(Path.Combine(HostRun.RepoRoot, DataService.INTERNAL_DB_FILES_PATH, table + ".csv"));
        // Splits only on commas followed by an even number of quotes, that is, commas outside
        // quoted values. For example, Id,Name,"x, y" gives Id, Name and "x, y", with the quotes
        // kept.
        Regex comma = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
        int index = Array.IndexOf(comma.Split(lines[0].Trim()), column);
        return lines.Skip(1).Where(l => l.Trim().Length > 0).Select(l => comma.Split(l.TrimEnd('\r'))[index].Trim());
    }

    [Fact]
    public void EveryKeyTheDataUsesIsInEveryLanguage()
    {
        new HostRun();
        List<string> keys = new List<string>();
        keys.AddRange(Column("BaseItem", "Id").Select(id => "itemName" + id));
        keys.AddRange(Column("BaseShop", "Id").Select(id => "shopName" + id));
        keys.AddRange(Column("Article", "Id").SelectMany(id => new[] { "articleTitle" + id, "articleDescription" + id }));
        keys.AddRange(Column("DirectEvent", "Id").SelectMany(id => new[] { "directEventTitle" + id, "directEventDescription" + id }));
        keys.AddRange(Column("ItemContext", "Id").Select(id => "itemContext" + id));
        keys.AddRange(Column("ItemPersonality", "Id").Select(id => "itemPersonality" + id));
        keys.AddRange(Column("Dialogue", "BaloonTextKey"));
        keys.AddRange(Column("DialogueChoice", "TextKey").Where(key => key.Length > 0));
        keys.AddRange(Enum.GetValues(typeof(EncounterOutcome)).Cast<EncounterOutcome>().Where(o => o.IsVisibleToPlayer())
            .SelectMany(o => new[] { "outcome_" + o + "_title", "outcome_" + o + "_desc" }));
        // A count this high shows the CSV files were found and read, so an empty list cannot make
        // the check pass with nothing in it.
        Assert.True(keys.Count > 700);

        List<string> missing = new List<string>();
        string[] languages = Directory.GetFiles(LanguagesFolder, "*.txt").Select(Path.GetFileNameWithoutExtension).ToArray();
        // Adding or removing a language file changes this count.
        Assert.Equal(7, languages.Length);
        foreach (string language in languages)
        {
            // Each pass sets the language before looking keys up. Misses from all languages are
            // gathered, so one failure lists every language and key at once.
            LocalizationService.Instance.Localization = language;
            missing.AddRange(keys.Where(key => LocalizationService.Instance.GetTextByKey(key).StartsWith(LocalizationService.ERROR_KEY_PREFIX))
                .Select(key => language + ": " + key));
        }
        Assert.Empty(missing);
    }
}
