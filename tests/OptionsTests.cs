/*
 * Checks the options window, the tutorial tips, the credits, quitting, the in-game music, the
 * start-of-day windows and the error log through the console host. OptionsService values are set
 * both directly and by button presses. A second HostRun on the same data folder stands for a
 * restart and proves a value was stored. NewGame builds a seeded character at the start of day one
 * for the tests that need the main game. Slider, Music and ButtonColor read the options window and
 * the music player's AudioSource back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The options (kept in PlayerPrefs in the data folder), the tutorial tips, the credits,
/// quitting, the music and the common windows.</summary>
public class OptionsTests
{
    /// <summary>A new game (5 competence, 5 luck) at the start of its first day, seeded.</summary>
    private static HostRun NewGame()
    {
        // Seeding before the run makes the game's random draws repeat from one test run to the
        // next.
        Random.InitState(12);
        HostRun run = new HostRun("pc");
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1", "type Nickname Mario");
        // Each turn of the loop raises competence and luck once, so five turns spend all ten
        // points.
        for (int i = 0; i < 5; i++) run.Do("call CharCustomizationCanvas IncrementChar competence", "call CharCustomizationCanvas IncrementChar luck");
        return run.Do("call CharCustomizationCanvas StartGame", "wait 2");
    }

    /// <summary>
    /// The options window is instantiated from a prefab, so its object name carries the (Clone)
    /// suffix. If the window is closed, Find returns null and this throws.
    /// </summary>
    private static float Slider(string path) { return GameObject.Find("OptionsWindowCanvas(Clone)/" + path + "/Slider").GetComponent<Slider>().value; }

    private static AudioSource Music { get { return MusicPlayer.Instance.GetComponent<AudioSource>(); } }

    private static Color32 ButtonColor(string button) { return GameObject.Find("OptionsWindowCanvas(Clone)/" + button).GetComponent<Image>().color; }

    [Fact]
    public void AMusicVolumeChosenInTheOptionsIsKeptAfterARestart()
    {
        HostRun run = new HostRun("pc");
        run.Do("call GameOptionsButton OpenOptionsWindow", "call OptionsWindow ButtonMore MUSIC", "call OptionsWindow ButtonMore MUSIC");
        // The AudioSource follows the option at once, not only after a restart.
        Assert.Equal(0.6f, Music.volume, 3);

        HostRun again = new HostRun("pc", dataPath: run.DataPath);
        Assert.Equal(0.6f, OptionsService.MusicVolume, 3);
        Assert.Equal(0.6f, Music.volume, 3);
        again.Do("call GameOptionsButton OpenOptionsWindow");
        Assert.Equal(0.6f, Slider("MusicVolume"), 3);
        // The effects volume was never touched, so its slider keeps its own value of 0.5, separate
        // from the music's.
        Assert.Equal(0.5f, Slider("FXVolume"), 3);
    }

    [Fact]
    public void ATutorialTipSeenOnceIsHiddenForGood()
    {
        HostRun run = NewGame();
        // On the first day the START_DAY tip opens by itself.
        Assert.Equal(TextManager.TutorialTipText(TutorialTip.START_DAY),
            GameObject.Find("TutorialWindowCanvas(Clone)/GenericWindow/Description").GetComponent<Text>().text);

        HostRun again = new HostRun("pc", dataPath: run.DataPath);
        again.Do("wait 1", "call MainMenuManager ContinueGame false", "wait 2");
        Assert.Equal("CB_MainGame", again.Scene);
        // After continuing the saved game in a new run, no tutorial window exists.
        Assert.Null(Object.FindObjectOfType<TutorialWindowCanvas>());
    }

    [Fact]
    public void TheCreditsInTheChosenLanguageScrollToTheirEndAndReturnToTheMenu()
    {
        // beforeStart runs after the data folder is set but before the player starts, so the very
        // first menu is already in Italian.
        HostRun run = new HostRun("pc", beforeStart: () => OptionsService.LocalizationId = "Italian");
        run.Do("wait 1");
        // The disclaimer window opens on this first visit to the menu.
        Assert.NotNull(Object.FindObjectOfType<DisclaimerWindowCanvas>());

        run.Do("call ViewCreditsButton ViewCredits", "wait 1.5");
        Assert.Equal("EA_Credits", run.Scene);
        Assert.Equal("creditsClip", Music.clip.name);
        // The path is relative because HostRun makes the repo root the working directory.
        string italian = File.ReadAllText("Assets/Resources/Localization/Italian.txt");
        Assert.Contains("creditsProjectBy=" + TextManager.CreditsProjectBy(), italian);
        // The key must be in Italian.txt with this text, and the credits must contain it, which
        // shows the credits were built in Italian.
        Assert.Contains(TextManager.CreditsProjectBy(), GameObject.Find("ScrollRect/Text").GetComponent<Text>().text);

        // The credits are still showing 96.5 seconds after the button was pressed. By 103.5
        // seconds the menu is back, with the looping main theme.
        run.Do("wait 95");
        Assert.Equal("EA_Credits", run.Scene);
        run.Do("wait 7");
        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.Equal("mainThemeClip", Music.clip.name);
        Assert.True(Music.loop);
        // The disclaimer opens on the first visit of the menu only.
        Assert.Null(Object.FindObjectOfType<DisclaimerWindowCanvas>());
    }

    [Fact]
    public void TheVolumeStepsSnapAtBothEndsAndTheMusicFollows()
    {
        HostRun run = new HostRun("pc");
        // A step from 0.98 stops at 1.
        OptionsService.EffectsVolume = 0.98f;
        run.Do("call GameOptionsButton OpenOptionsWindow", "call OptionsWindow ButtonMore FX");
        Assert.Equal(1f, OptionsService.EffectsVolume);
        // After twelve presses, the music is exactly 1 in the option, in the slider and in the
        // AudioSource alike.
        for (int i = 0; i < 12; i++) run.Do("call OptionsWindow ButtonMore MUSIC");
        Assert.Equal(1f, OptionsService.MusicVolume);
        Assert.Equal(1f, Slider("MusicVolume"));
        Assert.Equal(1f, Music.volume);

        // Twenty-two presses bring the effects from 1 to exactly 0, never below it.
        for (int i = 0; i < 22; i++) run.Do("call OptionsWindow ButtonLess FX");
        Assert.Equal(0f, OptionsService.EffectsVolume);
        Assert.Equal(0f, Slider("FXVolume"));

        // Within 0.01 of an end is the end.
        OptionsService.MusicVolume = 0.005f;
        Assert.Equal(0f, OptionsService.MusicVolume);
        // A value away from both ends is kept as given.
        OptionsService.MusicVolume = 0.3f;
        Assert.Equal(0.3f, OptionsService.MusicVolume);
    }

    [Fact]
    public void UntickingDontShowAgainKeepsATipAndTheOptionsShowThemAllAgain()
    {
        HostRun run = new HostRun("pc");
        // The tip window is built straight from the asset bundle's prefab, not by a game event.
        TutorialWindowCanvas tip = Object.Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>();
        tip.Initialize(TutorialTip.LOCK_ITEM);
        // Initializing the tip already marks it hidden. Unticking the toggle and closing with
        // HideTutorial takes that back.
        Assert.True(OptionsService.IsTutorialTipHidden(TutorialTip.LOCK_ITEM));
        run.Do("set TutorialWindowCanvas(Clone)/GenericWindow/HideTutorialToggle@Toggle isOn false", "call TutorialWindowCanvas HideTutorial");
        Assert.False(OptionsService.IsTutorialTipHidden(TutorialTip.LOCK_ITEM));

        // Some tips hidden: neither "hide all" nor "show all" is lit.
        OptionsService.SetTutorialTipHidden(TutorialTip.END_DAY, true);
        run.Do("call GameOptionsButton OpenOptionsWindow");
        // The colour of an unlit button, read while some tips are hidden and some are not, is the
        // reference for the checks below.
        Color32 off = ButtonColor("HideTutorialButton");
        Assert.Equal(off, ButtonColor("ShowTutorialButton"));

        run.Do("call OptionsWindow HideTutorialButton");
        Assert.True(OptionsService.AllTutorialTipsAreHidden());
        run.Do("call OptionsWindow ShowTutorialButton");
        Assert.True(OptionsService.AllTutorialTipsAreVisible());
        // With all tips visible, only the show button is lit.
        Assert.Equal(off, ButtonColor("HideTutorialButton"));
        Assert.NotEqual(off, ButtonColor("ShowTutorialButton"));
    }

    [Fact]
    public void QuittingAsksFirstAndOnlyOkEndsTheGame()
    {
        HostRun run = new HostRun("pc");
        // The quit button opens a confirmation window instead of quitting.
        run.Do("call GameOptionsButton OpenOptionsWindow", "call OptionsWindow QuitGameButton");
        Assert.Equal(TextManager.GetQuitGameDescription(),
            GameObject.Find("QuitGameWindowCanvas(Clone)/GenericWindow/Description").GetComponent<Text>().text);

        run.Do("call QuitGameWindowCanvas CancelButton");
        Assert.Null(Object.FindObjectOfType<QuitGameWindowCanvas>());
        // Cancel closes the window and leaves QuitRequested false.
        Assert.False(EngineHost.QuitRequested);

        run.Do("call OptionsWindow QuitGameButton", "call QuitGameWindowCanvas OkButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void InAGameTheMainThemeAndTheDistrictTrackTakeTurnsAndTheOptionsLeadBackToTheMenu()
    {
        HostRun run = NewGame();
        // In a game, the main theme plays without looping.
        Assert.Equal("mainThemeClip", Music.clip.name);
        Assert.False(Music.loop);

        run.Do("wait 35");
        // At 35 seconds the district track is playing, and 30 seconds later the main theme is
        // back.
        Assert.Equal("suburbsClip", Music.clip.name);
        run.Do("wait 30");
        Assert.Equal("mainThemeClip", Music.clip.name);

        run.Do("call TableGameInfo/GameOptionsButton@GameOptionsButton OpenOptionsWindow", "call OptionsWindow GoBackToMenuButton", "wait 2");
        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.Null(Object.FindObjectOfType<OptionsWindow>());
        // Back at the menu, the music loops again.
        Assert.True(Music.loop);
    }

    [Fact]
    public void TheStartOfDayWindowsOpenOneAtATimeWithTheirKindsSoundAtTheEffectsVolume()
    {
        HostRun run = NewGame();
        GameManager.Instance.Game.WindowList.Add(new StartDayWindowData("Job", "Done", WindowAudioType.TASK_COMPLETED));
        GameManager.Instance.Game.WindowList.Add(new StartDayWindowData("Theft", "Gone", WindowAudioType.NEGATIVE_EVENT));
        // Both windows are queued and saved. SaveGame must report success so the restarted run
        // reads them back.
        Assert.True(GameManager.Instance.SaveGame());
        // The effects volume is set after the save and belongs to the options, not the game, yet
        // the window must still play at this level.
        OptionsService.EffectsVolume = 0.3f;

        HostRun again = new HostRun("pc", dataPath: run.DataPath);
        // The three seconds give the continued game time to open the first queued window.
        again.Do("wait 1", "call MainMenuManager ContinueGame false", "wait 3");
        GenericWindow window = Object.FindObjectOfType<GenericWindow>();
        Assert.Equal("Job", window.transform.Find("GenericWindow/Title").GetComponent<Text>().text);
        Assert.Equal("taskAudio", window.GetComponent<AudioSource>().clip.name);
        Assert.Equal(0.3f, window.GetComponent<AudioSource>().volume, 3);

        // OK closes the first window, and a tenth of a second later the second one is open, in the
        // order the windows were added.
        again.Do("call GenericWindow OkButton", "wait 0.1");
        window = Object.FindObjectOfType<GenericWindow>();
        Assert.Equal("Theft", window.transform.Find("GenericWindow/Title").GetComponent<Text>().text);
        // The negative event's clip is compared by reference with the one DirectEventManager
        // holds.
        Assert.Equal(DirectEventManager.Instance.negativeEventAudio, window.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void TheErrorLogKeepsErrorsAndExceptionsOnly()
    {
        HostRun run = new HostRun("pc");
        Debug.Log("plain line");
        Debug.LogWarning("a warning");
        Debug.LogError("broken thing");
        Debug.LogException(new System.InvalidOperationException("thrown thing"));

        // The log lives in the run's data folder. An error is written after the prefix Error:, and
        // an exception after Exception: followed by its type and message.
        string log = File.ReadAllText(Path.Combine(run.DataPath, "DL_Errors.log"));
        Assert.Contains("Error: broken thing", log);
        Assert.Contains("Exception: InvalidOperationException: thrown thing", log);
        // Plain log lines and warnings never reach this file.
        Assert.DoesNotContain("plain line", log);
        Assert.DoesNotContain("a warning", log);
    }
}
