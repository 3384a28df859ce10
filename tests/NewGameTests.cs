/*
 * Drives the start of a game through the console host: the main menu, the character customization
 * with its nickname and ten skill points, and the first day of the main game scene. NewGame and
 * Spend turn a character build into typed host lines. Shown and SliderOf read the UI back by
 * GameObject path. Several tests start a second HostRun on the first run's data folder to check
 * what the save left behind, so the first run must have saved before the second one starts.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu, the language picker and the character customization, up to the first day.</summary>
public class NewGameTests
{
    /// <summary>From the main menu through the customization: 3 competence, 3 charisma, 2 insight, 2 luck.</summary>
    private static HostRun NewGame(string nickname, string dataPath = null)
    {
        // Unless a folder is passed, HostRun makes a new temporary one, so the game starts with no
        // save.
        HostRun run = new HostRun("pc", dataPath: dataPath);
        // The first wait lets the menu load, and the second lets the customization scene load
        // before the nickname and points reach it.
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1", "type Nickname " + nickname);
        Spend(run, "competence", 3);
        Spend(run, "charisma", 3);
        Spend(run, "insight", 2);
        Spend(run, "luck", 2);
        // The two seconds let the main game scene load before the caller reads it.
        return run.Do("call CharCustomizationCanvas StartGame", "wait 2");
    }

    private static void Spend(HostRun run, string skill, int points)
    {
        // Each call is one button press worth one point. The canvas refuses presses past a limit,
        // as SkillPointsStayWithinTheSkillMaximumAndThePointsAvailable checks.
        for (int i = 0; i < points; i++) run.Do("call CharCustomizationCanvas IncrementChar " + skill);
    }

    /// <summary>
    /// GameObject.Find takes a hierarchy path such as "Parent/Child" and returns null when nothing
    /// matches, so a wrong path fails here with a NullReferenceException.
    /// </summary>
    private static string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// The skill objects are named with a capital, such as "Competence", while the host lines use
    /// lowercase skill names.
    /// </summary>
    private static float SliderOf(string skill) { return GameObject.Find(skill).GetComponentInChildren<Slider>().value; }

    [Fact]
    public void ANewGameStartsWithTheChosenCharacterAndShopOnDayOne()
    {
        HostRun run = NewGame("Mario");

        Assert.Equal("CB_MainGame", run.Scene);
        Game game = GameManager.Instance.Game;
        Assert.Equal("Mario", game.Pc.Nickname);
        Assert.Equal(3, game.Pc.GetPCSkillValue(PCSkill.COMPETENCE));
        Assert.Equal(3, game.Pc.GetPCSkillValue(PCSkill.CHARISMA));
        Assert.Equal(2, game.Pc.GetPCSkillValue(PCSkill.INSIGHT));
        Assert.Equal(2, game.Pc.GetPCSkillValue(PCSkill.LUCK));
        Assert.Equal(1, game.Shop.BaseShop.Id);
        Assert.NotEmpty(game.Shop.InventoryList);
        // Game.InitializeCash(0): twice the difficulty's starting money.
        Assert.Equal(2 * DifficultyLevelMethods.getStartingMoney(game.Difficulty), game.Cash);
        Assert.Equal(1, game.Day);
        Assert.Equal(GamePhase.StartDay, game.GamePhase);
        // The game phase and the director's animator state must both read StartDay.
        Assert.Equal("StartDay", GameObject.Find("MainGameDirector").GetComponent<Animator>().CurrentStateName);
        Assert.Equal("1", Shown("StartDayCanvass/DailyJournal/CalendarDayValue"));
        // The game is already saved at the start of day one, before anything is played.
        Assert.True(SaveService.SavegameExists());
    }

    [Fact]
    public void AnEmptyNicknameStartsNothingAndTheStartCanBeTriedAgain()
    {
        HostRun run = new HostRun("pc");
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1");
        // All ten points are spent but no nickname is typed, so the name is the only thing
        // missing.
        Spend(run, "competence", 5);
        Spend(run, "luck", 5);

        run.Do("call CharCustomizationCanvas StartGame", "wait 2");

        Assert.Equal("BA_CharacterCustomization", run.Scene);
        Assert.Equal(TextManager.PleaseFillInfo(), Shown("GenericWindowCanvas(Clone)/GenericWindow/Description"));
        // The refused start leaves the shop unset and writes no save.
        Assert.Null(GameManager.Instance.Game.Shop.BaseShop);
        Assert.False(SaveService.SavegameExists());

        // A second try in the same scene works once the name is filled in.
        run.Do("type Nickname Luigi", "call CharCustomizationCanvas StartGame", "wait 2");
        Assert.Equal("CB_MainGame", run.Scene);
        Assert.Equal("Luigi", GameManager.Instance.Game.Pc.Nickname);
    }

    [Fact]
    public void SkillPointsStayWithinTheSkillMaximumAndThePointsAvailable()
    {
        HostRun run = new HostRun("pc");
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1", "type Nickname Mario");

        // One skill stops at its maximum; a skill at 0 can't go lower.
        Spend(run, "competence", PCManager.MAXIMUM_STARTING_POINTS_IN_SKILL + 1);
        // Luck is at 0, so this press changes nothing.
        run.Do("call CharCustomizationCanvas DecrementChar luck");
        Assert.Equal(PCManager.MAXIMUM_STARTING_POINTS_IN_SKILL, SliderOf("Competence"));
        Assert.Equal(0, SliderOf("Luck"));
        // With competence at its cap, 5 of the 10 points remain, so the cap is 5.
        Assert.Equal("5 / 10", Shown("PointsLeft"));

        // Points left unspent: the start is refused.
        run.Do("call CharCustomizationCanvas StartGame", "wait 2");
        Assert.Equal("BA_CharacterCustomization", run.Scene);
        Assert.Equal(TextManager.StillPointsToAssign(), Shown("GenericWindowCanvas(Clone)/GenericWindow/Description"));

        // No more than the points available; a decrement gives its point back.
        Spend(run, "charisma", 4);
        Spend(run, "insight", 2);
        Assert.Equal(1, SliderOf("Insight"));
        Assert.Equal("0 / 10", Shown("PointsLeft"));
        // Giving back a competence point frees one point and drops competence from 5 to 4.
        run.Do("call CharCustomizationCanvas DecrementChar competence");
        Assert.Equal("1 / 10", Shown("PointsLeft"));
        Assert.Equal(4, GameManager.Instance.Game.Pc.GetPCSkillValue(PCSkill.COMPETENCE));
    }

    [Fact]
    public void ContinueResumesTheSavedGameAndIsOffWithoutOne()
    {
        HostRun fresh = new HostRun("pc");
        fresh.Do("wait 1");
        // This first run has a fresh folder with no save. NewGame then saves into a folder of its
        // own, and the third run reuses that folder.
        Assert.False(GameObject.Find("MainMenuCanvas/continueButton").GetComponent<Button>().interactable);

        string data = NewGame("Mario").DataPath;
        HostRun run = new HostRun("pc", dataPath: data);
        run.Do("wait 1");
        Assert.True(GameObject.Find("MainMenuCanvas/continueButton").GetComponent<Button>().interactable);

        run.Do("call MainMenuManager ContinueGame false", "wait 2");

        Assert.Equal("CB_MainGame", run.Scene);
        Assert.Equal("Mario", GameManager.Instance.Game.Pc.Nickname);
        Assert.Equal(1, GameManager.Instance.Game.Day);
        Animator director = GameObject.Find("MainGameDirector").GetComponent<Animator>();
        Assert.Equal("StartDay", director.CurrentStateName);
        // Unlike a new game, the resumed game also has the director's Load flag set.
        Assert.True(director.GetBool("Load"));
    }

    [Fact]
    public void ANewGameOverASaveAsksFirst()
    {
        string data = NewGame("Mario").DataPath;
        HostRun run = new HostRun("pc", dataPath: data);
        // Because a save exists, StartGame stays in the menu and opens the OK/Cancel window
        // instead of the customization.
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 2");

        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.Equal(TextManager.MainMenuOverrideSaveTitle(), Shown("GenericOkCancelWindowCanvas(Clone)/GenericWindow/Title"));
        // While the question is open, the save is still untouched.
        Assert.Equal("Mario", SaveService.LoadGame().Pc.Nickname);

        run.Do("call GenericOkCancelWindowCanvas OkButton", "wait 1");

        Assert.Equal("BA_CharacterCustomization", run.Scene);
        // After OK, the game in memory is a new one with no nickname yet.
        Assert.Null(GameManager.Instance.Game.Pc.Nickname);
    }

    [Fact]
    public void TheIdkfaNicknameBuysTheSeventhShopOutOfTenMillion()
    {
        HostRun run = NewGame("idkfa");

        Game game = GameManager.Instance.Game;
        // The nickname idkfa is handled specially: shop 7 is bought out of 10,000,000, and luck is
        // 7 although NewGame spent only 2 points on it.
        Assert.Equal(7, game.Shop.BaseShop.Id);
        Assert.Equal(10000000 - game.Shop.BaseShop.Price, game.Cash);
        Assert.Equal(7, game.Pc.GetPCSkillValue(PCSkill.LUCK));
        Assert.Equal("CB_MainGame", run.Scene);
    }
}
