/*
 * Drives whole games through a HostRun with scripted commands and checks what reaches the platform
 * services by listening to the game's log: achievements, leaderboard uploads, analytics events,
 * reward ads and sharing. NewGame answers the phone's consent window when the platform is not
 * "pc", builds the same ten-point character each time and leaves the game at day 1's start; EndDay
 * closes a day and moves past its summary. Game reads GameManager.Instance.Game afresh on each
 * use, so after a second NewGame in one test it names the new game. Each test wraps its runs in a
 * Log, so every assertion is against lines logged since that Log opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements, leaderboards, analytics and ads through the host: the game services and the ad
/// network are the stand-ins (stubs/Steamworks, stubs/GoogleMobileAds, stubs/Firebase), the
/// connectivity check pings this machine.
/// </summary>
public class SocialTests
{
    private static Game Game { get { return GameManager.Instance.Game; } }

    /// <summary>The lines the game logs while it is open.</summary>
    private sealed class Log : List<string>, IDisposable
    {
        private readonly Application.LogCallback listen;
        /// <summary>
        /// Plain Log messages are kept as they are; any other type gets its name in brackets first,
        /// so a warning "x" is stored as "[Warning] x". The handler is kept in a field so Dispose
        /// can remove the same delegate; Application.logMessageReceived is static, and a handler
        /// left attached would keep filling this list during later tests.
        /// </summary>
        public Log() { listen = (text, stack, type) => Add(type == LogType.Log ? text : "[" + type + "] " + text); Application.logMessageReceived += listen; }
        public void Dispose() { Application.logMessageReceived -= listen; }
    }

    /// <summary>A new game from the menu (the phone's consent window answered first), up to day 1's start.</summary>
    private static HostRun NewGame(string platform = "pc", string nickname = "Mario", bool consent = true)
    {
        HostRun run = new HostRun(platform);
        // The flag becomes "true" or "false", since bool.ToString gives "True" or "False"; on "pc"
        // no consent window is answered.
        if (platform != "pc") run.Do("call PrivacyWindowCanvasManager ConsentButton " + consent.ToString().ToLowerInvariant());
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 2");
        // Three competence, three charisma, two insight and two luck: ten increments, in this
        // order.
        foreach (string skill in new[] { "competence", "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        run.Do("type Nickname " + nickname, "call CharCustomizationCanvas StartGame", "wait 3");
        return run;
    }

    /// <summary>The day ends (as the last customer leaving ends it) and the player goes on.</summary>
    private static void EndDay(HostRun run)
    {
        run.Do("call MainGameDirector GoToEndDay", "wait 2", "call EndDayManager ContinueButton", "wait 2");
    }

    [Fact]
    public void AnAchievementUnlocksOnceOnThePlatformAndIsRecordedInTheGame()
    {
        // The set below is reached through reflection on its private static field name; if that
        // field is renamed, GetField returns null and GetValue throws before any assertion runs.
        const string earnings1 = "YOUR_EARNINGS_1_ACHIEVEMENT_ID";
        // The platform's achievements live for the process; this test starts from none.
        ((HashSet<string>)typeof(Steamworks.SteamUserStats).GetField("achievements", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        using (Log log = new Log())
        {
            HostRun run = NewGame();
            // With 8999 earned and one day ended, the achievement is still locked.
            Game.Earn(8999);
            EndDay(run);
            Steamworks.SteamUserStats.GetAchievement(earnings1, out bool achieved);
            Assert.False(achieved);

            // After the extra 1, two more day ends follow; the single "Unlocked" line shows the
            // later one did not unlock it again, and three EndDay calls from day 1 leave the game
            // at day 4.
            Game.Earn(1);
            EndDay(run);
            EndDay(run);

            Steamworks.SteamUserStats.GetAchievement(earnings1, out achieved);
            Assert.True(achieved);
            Assert.True(Game.IsAchievementUnlocked(earnings1));
            Assert.Single(log, l => l == "Unlocked " + earnings1);
            Assert.Equal(4, Game.Day);
        }
    }

    [Fact]
    public void AWinPostsTheLeaderboardsForARealNicknameAndNotForATestOne()
    {
        using (Log log = new Log())
        {
            HostRun run = NewGame();
            // Earning the winning cash on day 1 ends the game at that day's end, so the
            // quickest-win board receives 1 and the 4-week grossing board receives the winning
            // cash.
            Game.Earn(GameManager.CASH_TO_WIN);
            EndDay(run);

            Assert.Equal("DA_EndGameWin", run.Scene);
            List<string> uploads = log.Where(l => l.StartsWith("Uploading score")).ToList();
            Assert.Contains("Uploading score (1) to Steam leaderboard (LEADERBOARD_ID_QUICKEST_TO_WIN_DAYS)", uploads);
            Assert.Contains("Uploading score (" + GameManager.CASH_TO_WIN + ") to Steam leaderboard (LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS)", uploads);
            // Each upload's answer is logged.
            Assert.Equal(uploads.Count, log.Count(l => l.StartsWith("Posted Steam Leaderboard with id") && l.Contains("Completed - True")));

            log.Clear();
            // The same win under the nickname "iddqd" still reaches the win scene, but is logged
            // as a test nickname and uploads nothing.
            run = NewGame(nickname: "iddqd");
            Game.Earn(GameManager.CASH_TO_WIN);
            EndDay(run);

            Assert.Equal("DA_EndGameWin", run.Scene);
            Assert.Contains("Test nick iddqd, not posting leaderboards", log);
            Assert.DoesNotContain(log, l => l.StartsWith("Uploading score"));
        }
    }

    [Fact]
    public void WithoutConsentNoAnalyticsEventIsSent()
    {
        using (Log log = new Log())
        {
            // Refusing consent still reaches day 1, so the missing analytics lines come from the
            // refusal and not from a game that never started.
            NewGame("android", consent: false);
            Assert.Equal(1, Game.Day);
            Assert.DoesNotContain(log, l => l.StartsWith("[Analytics]"));

            log.Clear();
            NewGame("android", consent: true);
            Assert.Contains("[Analytics] NEW_GAME", log);
            Assert.Contains(log, l => l.StartsWith("[Analytics] DAY_1 {day=1"));
        }
    }

    [Fact]
    public void AWatchedRewardAdGivesItsGiftAndAMissedOneSaysSo()
    {
        using (Log log = new Log())
        {
            HostRun run = NewGame("android");
            // The connectivity check pings this machine, which answers.
            Assert.True(ConnectivityCheckerManager.Instance.InternetIsAvailable);
            // A reward worth 500 cash is added and the journal is redrawn, so its ad article
            // offers it.
            Game.RewardAdList.Add(new RewardEvent { Effect = EventEffect.WIN_CASH, EffectValue = 500 });
            StartDayManager.Instance.ClearJournal();
            run.Do("call AdList PopulatePage", "wait 1");
            // Cash is read once here; both the failed ad and the watched ad are measured against
            // this value.
            int cash = Game.Cash;

            // No ad loaded: the window says the gift could not be delivered; closing it gives nothing.
            run.Do("set AdsManager adMobRewardedVideoIsReady false", "call RewardAdAsset AdButton", "wait 1", "call RewardAdWindowCanvas OkButton", "wait 1");
            Assert.Equal(TextManager.AdRewardFailed(), GameObject.Find("ConnectionProblemWindowCanvas(Clone)/GenericWindow/Description").GetComponent<Text>().text);
            run.Do("call ConnectionProblemWindowCanvas CloseButton", "wait 1");
            Assert.Null(UnityEngine.Object.FindObjectOfType<RewardAdWindowCanvas>());
            Assert.Equal(cash, Game.Cash);

            // The next ad loads and is watched to its end: the gift is given once and the article is used up.
            run.Do("set AdsManager adMobRewardedVideoIsReady true", "call RewardAdAsset AdButton", "wait 1", "call RewardAdWindowCanvas OkButton", "wait 1");
            Assert.Equal(cash + 500, Game.Cash);
            Assert.True(GameObject.Find("StartDayCanvass").GetComponentInChildren<RewardAdAsset>().XText.activeSelf);
            Assert.False(GameObject.Find("StartDayCanvass").GetComponentInChildren<RewardAdAsset>().AdButtonObject.activeSelf);
        }
    }

    [Fact]
    public void TheEarningsBoardsFollowTheirDayWindowsAndASignedOutPlayerPostsNothing()
    {
        using (Log log = new Log())
        {
            // A run is started and left unused; the leaderboard calls below go straight to
            // LeaderboardService, and the expected uploads must come in this order, the 16-week
            // board before the general one.
            new HostRun("pc");
            // Day 30 is past the 4-week board's window; a best sale of 0 is not posted.
            LeaderboardService.UpdateWeeklyLeaderboards(30, false, 1200, 0, "Mario");
            Assert.Equal(new[] { "Uploading score (1200) to Steam leaderboard (LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS)",
                "Uploading score (1200) to Steam leaderboard (LEADERBOARD_ID_TOP_GROSSING_DEALERS)" },
                log.Where(l => l.StartsWith("Uploading score")));
            Assert.Contains("Value 0 not positive, not posting leaderboards", log);

            log.Clear();
            // With the flag true nothing is uploaded; after the new run is signed out, the call
            // with false uploads nothing either, so neither call adds an "Uploading score" line.
            LeaderboardService.UpdateWeeklyLeaderboards(7, true, 1200, 300, "Mario");
            new HostRun("pc").Do("set GameServicesManager authenticated false");
            LeaderboardService.UpdateWeeklyLeaderboards(7, false, 1200, 300, "Mario");
            Assert.DoesNotContain(log, l => l.StartsWith("Uploading score"));
        }
    }

    [Fact]
    public void APhoneSharesThroughItsShareSheetAndThePcThroughSteam()
    {
        using (Log log = new Log())
        {
            // AnalyticsConsent is set to false before this run starts; sharing on the phone logs
            // the share title and a PNG screenshot file and does not log the Steam screenshot.
            new HostRun("android", beforeStart: () => OptionsService.AnalyticsConsent = false).Do("wait 1", "call MainMenuManager ShareButton", "wait 1");
            Assert.Contains(log, l => l.StartsWith("[Share] title: " + TextManager.ShareThisGame()) && l.EndsWith("_screenshot.png (image/png)"));
            Assert.DoesNotContain("[Steam] Screenshot triggered", log);

            log.Clear();
            new HostRun("pc").Do("wait 1", "call MainMenuManager ShareButton", "wait 1");
            Assert.Contains("[Steam] Screenshot triggered", log);
            Assert.DoesNotContain(log, l => l.StartsWith("[Share]"));
        }
    }
}
