/*
 * Checks the analytics consent step at startup. On android, a first start shows the privacy window
 * and stores the choice on the way to the main menu, while a stored choice skips the window. On pc
 * the player is never asked.
 */
using UnityEngine;
using Xunit;

public class ConsentTests
{
    [Fact]
    public void FirstStartOnMobileAsksAndTheChoiceIsStoredOnTheWayToTheMainMenu()
    {
        HostRun run = new HostRun("android");
        Assert.Equal("A0_PreliminaryScene", run.Scene);
        Assert.NotNull(Object.FindObjectOfType<PrivacyWindowCanvasManager>());

        run.Do("call PrivacyWindowCanvasManager ConsentButton false");

        Assert.False(OptionsService.AnalyticsConsent);
        Assert.Equal("AA_MainMenu", run.Scene);
    }

    [Fact]
    public void AStoredChoiceSkipsTheWindow()
    {
        // beforeStart stores a choice before any scene loads.
        HostRun run = new HostRun("android", beforeStart: () => OptionsService.AnalyticsConsent = true);

        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.True(OptionsService.AnalyticsConsent);
    }

    [Fact]
    public void ThePcPlayerIsNeverAsked()
    {
        HostRun run = new HostRun("pc");

        Assert.Equal("AA_MainMenu", run.Scene);
        Assert.Null(OptionsService.AnalyticsConsent);
    }
}
