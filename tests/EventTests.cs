/*
 * Tests events and encounters by starting a new game through the host and then stepping days and
 * customers with HostRun.Do, reading state from the game's managers and services. NewGame can
 * place a remote config file in the persistent data folder before the run starts, which is how the
 * holiday test switches a holiday on. Direct-event tests either repeat start-of-day setups until a
 * wanted window event appears or call the journal draw directly. Encounter tests set encounter
 * days and outcomes on Game, then refuse customers until a story character reaches the counter.
 * Unity's random generator is seeded before each random draw a test compares.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Direct events at the start of the day, story encounters at the counter, holiday content.</summary>
public class EventTests
{
    private static void ForgetPersistentPaths()
    {
        // SaveService's private static _persistentDataPaths is reset to null by reflection before
        // each new run, since a static value outlives the previous run in the same process.
        typeof(SaveService).GetField("_persistentDataPaths", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>A new game from the menu to the first start of day (a remote config file, when given).</summary>
    private static HostRun NewGame(string remoteConfig = null)
    {
        ForgetPersistentPaths();
        // beforeStart makes sure the persistent data folder exists and, when a config is given,
        // writes it there under RemoteConfigManager.REMOTE_CONFIG_FILENAME.
        HostRun run = new HostRun(beforeStart: () =>
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            if (remoteConfig != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, RemoteConfigManager.REMOTE_CONFIG_FILENAME), remoteConfig);
        });
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 2");
        foreach (string skill in new[] { "competence", "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        run.Do("type Nickname Tester", "call CharCustomizationCanvas StartGame", "wait 3");
        return run;
    }

    private static Game Game { get { return GameManager.Instance.Game; } }

    #region Direct events

    /// <summary>
    /// Past the first two weeks, starts new days until the start-of-day window shows a direct event
    /// the test wants; the windows of the other days are closed. Returns that event and its window's text.
    /// </summary>
    private static (DirectEvent windowEvent, string text) NextWindowEvent(HostRun run, Func<DirectEvent, bool> wanted, Action beforeDay)
    {
        while (Game.Day < 14) run.Do("call GameManager StartNewDay");
        // Seeded once, after the days are advanced, so the sequence of attempts below is the same
        // on each run.
        UnityEngine.Random.InitState(5);
        // The window's event is read from DirectEventManager's private windowEvent field through
        // reflection.
        FieldInfo windowEventField = typeof(DirectEventManager).GetField("windowEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int day = 0; day < 300; day++)
        {
            // beforeDay runs before each attempt, so the caller records its state right before
            // that attempt's event applies.
            beforeDay();
            // Each attempt clears the journal and initializes the start of day again, then reads
            // the event the manager holds for its window.
            run.Do("call StartDayManager ClearJournal", "call StartDayManager Initialize false", "wait 2");
            DirectEvent windowEvent = (DirectEvent)windowEventField.GetValue(DirectEventManager.Instance);
            GenericWindow window = UnityEngine.Object.FindObjectOfType<GenericWindow>();
            // Title and description are joined with a vertical bar, so callers can split off the
            // title and search the rest.
            if (windowEvent != null && wanted(windowEvent))
                return (windowEvent, window.transform.Find("GenericWindow/Title").GetComponent<UnityEngine.UI.Text>().text + "|" +
                    window.transform.Find("GenericWindow/Description").GetComponent<UnityEngine.UI.Text>().text);
            // On an unwanted attempt every open window is closed, one at a time with a wait after
            // each, before the next attempt.
            while ((window = UnityEngine.Object.FindObjectOfType<GenericWindow>()) != null) { window.OkButton(); run.Do("wait 1"); }
        }
        // The search gives up after 300 attempts.
        throw new Exception("no such window event in 300 days");
    }

    [Fact]
    public void AWindowEventWithACashEffectPaysOrChargesWhatItsWindowSays()
    {
        HostRun run = NewGame();
        int cashBefore = 0, eventsBefore = 0;
        var (e, text) = NextWindowEvent(run, d => d.Effect == EventEffect.WIN_CASH || d.Effect == EventEffect.LOSE_CASH, () =>
        {
            // Cash is topped up to 5000, so a charge within the asserted 50 to 1000 leaves at
            // least 4000. cashBefore and the event count are read after the top-up.
            if (Game.Cash < 5000) Game.Earn(5000 - Game.Cash);
            cashBefore = Game.Cash;
            eventsBefore = Game.GameStats.GetStats(GameStatType.DIRECT_EVENTS).GameTotal;
        });

        Assert.Equal(e.ValueMin, e.ValueMax);
        Assert.InRange(e.ValueMax, 50, 1000);
        // For example, a WIN_CASH event of 200 on 5000 expects 5200, and a LOSE_CASH event of 200
        // expects 4800.
        Assert.Equal(cashBefore + (e.Effect == EventEffect.WIN_CASH ? e.ValueMax : -e.ValueMax), Game.Cash);
        Assert.Equal(TextManager.DirectEventTitle(e), text.Split('|')[0]);
        Assert.Contains(Utils.GetLocalizedStringForMoney(e.ValueMax), text);
        Assert.Equal(eventsBefore + 1, Game.GameStats.GetStats(GameStatType.DIRECT_EVENTS).GameTotal);
        // A window event is applied at once and is not kept among the ongoing events.
        Assert.DoesNotContain(e, Game.DirectEventList);
    }

    [Fact]
    public void AWindowEventWithAnItemEffectNamesTheItemsItGivesOrTakes()
    {
        HostRun run = NewGame();
        InventoryItem[] before = null;
        var (e, text) = NextWindowEvent(run, d => d.Effect == EventEffect.WIN_ITEM || d.Effect == EventEffect.WIN_RARE_ITEM || d.Effect == EventEffect.LOSE_ITEM,
            () => before = Game.Shop.InventoryList.ToArray());

        // Joining the inventory before and after and grouping by id leaves exactly one id seen
        // only once: the item the event added or took.
        InventoryItem changed = Assert.Single(before.Concat(Game.Shop.InventoryList).GroupBy(i => i.Id), g => g.Count() == 1).Single();
        // That item is present afterwards for a win and absent for a loss.
        Assert.Equal(e.Effect != EventEffect.LOSE_ITEM, Game.Shop.InventoryList.Contains(changed));
        Assert.Contains(TextManager.LocalizedItemName(changed.Item.BaseItem.Id), text);
    }

    [Fact]
    public void AnOngoingJournalEventIsNotDrawnAgainAndLastsItsLife()
    {
        NewGame();
        // A queue modifier of 20 with a life of two days, already ongoing before any draw.
        DirectEvent festival = new DirectEvent { Id = 30, Positive = true, Effect = EventEffect.QUEUE_MOD, ValueMin = 20, ValueMax = 20, Life = 2 };
        Game.DirectEventList.Add(festival);
        UnityEngine.Random.InitState(3);

        // Of 3000 draws after seed 3, the non-null ones are never window events and never repeat
        // the ongoing festival's id.
        DirectEvent[] drawn = Enumerable.Range(0, 3000).Select(i => DirectEventService.GenerateJournalDirectEvent()).Where(d => d != null).ToArray();
        Assert.NotEmpty(drawn);
        Assert.All(drawn, d => Assert.False(d.InWindow));
        Assert.DoesNotContain(drawn, d => d.Id == festival.Id);

        // Twenty ongoing events fill the journal.
        while (Game.DirectEventList.Count < 20) Game.DirectEventList.Add(new DirectEvent { Id = 100 + Game.DirectEventList.Count, Life = 1 });
        // With twenty ongoing events, every one of 300 journal draws returns null.
        Assert.All(Enumerable.Range(0, 300), i => Assert.Null(DirectEventService.GenerateJournalDirectEvent()));

        // The festival's value of 20 gives a modifier of 0.2, meaning 20%.
        Assert.Equal(0.2f, GameManager.Instance.GetDirectEventQueueModifierPercentage(), 3);
        // Each new day shortens lives: the fillers with a life of 1 are gone after one day, and
        // the festival with a life of 2 after two days.
        GameManager.Instance.StartNewDay();
        Assert.Equal(new[] { festival }, Game.DirectEventList);
        GameManager.Instance.StartNewDay();
        Assert.Empty(Game.DirectEventList);
        Assert.Equal(0f, GameManager.Instance.GetDirectEventQueueModifierPercentage());
    }

    #endregion

    #region Encounters

    /// <summary>Sends the customers away until a story character is at the counter.</summary>
    private static NPCAsset ToStoryCharacter(HostRun run)
    {
        // Each try waits two seconds. An empty visible queue ends the search, and so does running
        // out of 60 tries; both end in the exception below.
        for (int guard = 0; guard < 60; guard++)
        {
            run.Do("wait 2");
            var queue = NPCQueue.Instance.VisibleCustomerQueue;
            if (queue.Count == 0) break;
            // A front customer still walking up is waited for.
            if (queue[0].ActualPosition != 0) continue;
            // An end-of-trade window left by the previous refusal is closed first, and ordinary
            // customers are refused straight from the balloon.
            if (UnityEngine.Object.FindObjectOfType<EndTradeWindow>() != null) run.Do("call EndTradeWindow OkButton");
            else if (queue[0].Info.Npc.Type == NPCType.RECURRENT) return queue[0];
            else run.Do("call NPCBaloon NoDealButton");
        }
        throw new Exception("no story character came");
    }

    /// <summary>Day 3, the day the next encounter is due: the officer's routine check (the only one
    /// due then once the businessman's tips are done) comes to the counter.</summary>
    private static HostRun OfficerAtTheCounter()
    {
        HostRun run = NewGame();
        Game.AddCompletedEncounter(33);
        run.Do("call GameManager StartNewDay", "call GameManager StartNewDay");
        // The two new days bring the game to day 3, and the next encounter is made due on that
        // day.
        Game.NextEncounterDay = 3;
        run.Do("call StartDayCanvass OpenButton");
        Assert.Equal(EncounterNPC.POLICEMAN, ToStoryCharacter(run).Info.Npc.EncounterNPC);
        Assert.Equal(1, Game.ActiveEncounterId);
        return run;
    }

    private static bool Shown(string button)
    {
        // Whether the balloon's child of that name is active, that is, shown to the player.
        return NPCBaloon.Instance.transform.Find(button).gameObject.activeSelf;
    }

    [Fact]
    public void AnEncounterComesOnItsDayAndItsChoicesLeadToAnOutcome()
    {
        HostRun run = OfficerAtTheCounter();
        string first = NPCBaloon.Instance.transform.Find("speech").GetComponent<UnityEngine.UI.Text>().text;

        // The first choice only moves the dialogue on; the second one closes the encounter with
        // its outcome.
        run.Do("call NPCBaloon ChoiceButton 0");
        Assert.NotEqual(first, NPCBaloon.Instance.transform.Find("speech").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Game.HasEncounterOutcome(EncounterOutcome.POLICE1_OK));

        run.Do("call NPCBaloon ChoiceButton 0", "wait 3");
        Assert.True(Game.HasEncounterOutcome(EncounterOutcome.POLICE1_OK));
        Assert.Contains(EncounterOutcome.POLICE1_OK, Game.GetVisibleEncounterOutcomeList());
        Assert.True(Game.HasCompletedEncounter(1));
        Assert.Equal(-1, Game.ActiveEncounterId);
        Assert.DoesNotContain(NPCQueue.Instance.VisibleCustomerQueue, n => n.Info.Npc.Type == NPCType.RECURRENT);

        // Day 6, only the trader's encounter left: his two small boxes cost 1,000 x the level's factor in all.
        foreach (Encounter other in DatabaseManager.Instance.GetDataService().FindAllEncounter()) if (other.Id != 35) Game.AddCompletedEncounter(other.Id);
        // The day in progress is taken through its end before further days are started directly.
        run.Do("call MainGameDirector GoToEndDay", "wait 2", "call EndDayManager ContinueButton", "wait 2");
        while (Game.Day < 6) run.Do("call GameManager StartNewDay");
        // Makes the encounter due on day 6 itself.
        Game.NextEncounterDay = Game.Day;
        run.Do("call StartDayCanvass OpenButton");
        Assert.Equal(EncounterNPC.MEXICAN_GUY, ToStoryCharacter(run).Info.Npc.EncounterNPC);
        int cash = Game.Cash;
        run.Do("call NPCBaloon ChoiceButton 1");
        Assert.Equal(cash - Utils.GetCashByLevel(1000, Game.Level), Game.Cash);
    }

    [Fact]
    public void AChoiceWhoseConditionFailsIsNeitherShownNorTaken()
    {
        HostRun run = OfficerAtTheCounter();
        // The register shown (no condition), the tidy register (competence 3: held), the fakes (none known).
        Assert.True(Shown("choiceButton0"));
        Assert.True(Shown("choiceButton1"));
        Assert.False(Shown("choiceButton2"));
        Assert.False(Shown("brainwashButton"));
        int dialogue = Game.ActiveDialogueId;

        // Both hidden buttons are called anyway. Neither may change the dialogue, end the
        // encounter or open the brainwash canvas.
        run.Do("call NPCBaloon ChoiceButton 2", "call NPCBaloon BrainwashButton");

        Assert.Equal(dialogue, Game.ActiveDialogueId);
        Assert.Equal(1, Game.ActiveEncounterId);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BrainwashCanvas>());
    }

    [Fact]
    public void ADuePriorityEncounterComesBeforeTheScheduledDayAndTheBrainwashChoiceSpendsACharge()
    {
        HostRun run = NewGame();
        // The outcome is set directly, and the scheduled encounter day is put at 30, past the
        // current day 20. Encounter 3 then comes on day 20, ahead of that schedule.
        Game.AddEncounterOutcome(EncounterOutcome.POLICE2_NOT_PAID);
        while (Game.Day < 20) GameManager.Instance.StartNewDay();
        Game.NextEncounterDay = 30;
        // One brainwash charge, so the button is shown and spending it leaves 0.
        Game.BrainwashAvailable = 1;
        run.Do("call StartDayCanvass OpenButton");
        ToStoryCharacter(run);
        Assert.Equal(3, Game.ActiveEncounterId);
        Assert.True(Shown("brainwashButton"));

        run.Do("call NPCBaloon BrainwashButton");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BrainwashCanvas>());
        Assert.Equal(0, Game.BrainwashAvailable);
        run.Do("call NPCBaloon ChoiceButton 0", "wait 3");
        Assert.Equal(-1, Game.ActiveEncounterId);
        Assert.True(Game.HasCompletedEncounter(3));
        // Going through the brainwash completes encounter 3 without the POLICE3_PAID outcome.
        Assert.DoesNotContain(EncounterOutcome.POLICE3_PAID, Game.EncounterOutcomeList);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BrainwashCanvas>());
        // Afterwards no further encounter is generated.
        Assert.Null(EncounterService.GenerateEncounter());
    }

    #endregion

    #region Holiday content

    /// <summary>
    /// Base item ids the test expects only with the Christmas holiday, then the ids for the other
    /// holidays.
    /// </summary>
    private static readonly int[] XmasItems = { 313, 314 };
    private static readonly int[] OtherHolidayItems = { 346, 347, 348, 379, 380, 381, 382, 383, 384 };

    private static int[] DrawTopItems()
    {
        // Every call reseeds with the same value, so both games compared below go through the same
        // sequence of 300 legendary-to-mythic draws.
        UnityEngine.Random.InitState(11);
        return Enumerable.Range(0, 300).Select(i => ItemGeneratorService.generateNewItemOfMinAndMaxRarity(Game.Level, Rarity.LEGENDARY, Rarity.MYTHIC).BaseItem.Id).ToArray();
    }

    [Fact]
    public void HolidayItemsAndArtComeOnlyWithTheirHoliday()
    {
        // With holidayXmas switched on by the remote config, Christmas items appear among the
        // top-rarity draws and the other holidays' items do not. The Christmas table and lights
        // are also in the scene.
        NewGame("{\"holidayXmas\": true}");
        int[] drawn = DrawTopItems();
        Assert.Contains(drawn, id => XmasItems.Contains(id));
        Assert.DoesNotContain(drawn, id => OtherHolidayItems.Contains(id));
        Assert.NotNull(GameObject.Find("ShopTable/HolidayTable/XMAS"));
        Assert.NotNull(GameObject.Find("ShopAsset/HolidayLights/XMAS/Bulbs1").GetComponent<SpriteRenderer>().sprite);

        // A game started without the config draws no holiday items and has no holiday table.
        NewGame();
        drawn = DrawTopItems();
        Assert.DoesNotContain(drawn, id => XmasItems.Contains(id) || OtherHolidayItems.Contains(id));
        Assert.Null(GameObject.Find("ShopTable/HolidayTable"));
    }

    #endregion
}
