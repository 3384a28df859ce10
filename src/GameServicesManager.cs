// The cloud save here stands in for the game services' cloud storage: a local folder
// (Application.persistentDataPath/cloud) holds the uploaded save as plain JSON, the form
// SaveService.SaveFromCloud reads back.
using System;
using System.IO;
using UnityEngine;
using Steamworks;

/// <summary>
/// Persistent singleton in front of the game services (Steam): sign-in, user name, the leaderboard
/// handles, the overlay pages for leaderboards and achievements, and the cloud save.
/// </summary>
public class GameServicesManager : MonoBehaviour
{
    private const string CLOUD_FOLDER = "cloud";
    private const string CLOUD_SAVEGAME_FILENAME = "savegame.json";

    // Leaderboard names, the ids LeaderboardService posts to.
    private const string TOP_GROSSING_DEALERS_LEADERBOARD = "LEADERBOARD_ID_TOP_GROSSING_DEALERS";
    private const string TOP_GROSSING_DEALERS_4_WEEKS_LEADERBOARD = "LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS";
    private const string TOP_GROSSING_DEALERS_16_WEEKS_LEADERBOARD = "LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS";
    private const string TOP_GROSSING_ITEM_LEADERBOARD = "LEADERBOARD_ID_TOP_GROSSING_ITEM";
    private const string QUICKEST_TO_WIN_DAYS_LEADERBOARD = "LEADERBOARD_ID_QUICKEST_TO_WIN_DAYS";
    private const string QUICKEST_TO_WIN_TIME_PLAYED_LEADERBOARD = "LEADERBOARD_ID_QUICKEST_TO_WIN_TIME_PLAYED";

    // Overlay pages
    private const string OVERLAY_STATS = "stats";
    private const string OVERLAY_ACHIEVEMENTS = "achievements";

    private static GameServicesManager instance;

    private bool authenticated = false;

    private SteamLeaderboard_t topGrossingDealersLeaderboard;
    private SteamLeaderboard_t topGrossingDealers4WeeksLeaderboard;
    private SteamLeaderboard_t topGrossingDealers16WeeksLeaderboard;
    private SteamLeaderboard_t topGrossingItemLeaderboard;
    private SteamLeaderboard_t topQuickestDealersToWinDaysLeaderboard;
    private SteamLeaderboard_t topQuickestDealersToWinTimePlayedLeaderboard;

    // One CallResult per board, as a CallResult set again drops its pending call.
    private CallResult<LeaderboardFindResult_t> topGrossingDealersFindResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardFindResult_t> topGrossingDealers4WeeksFindResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardFindResult_t> topGrossingDealers16WeeksFindResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardFindResult_t> topGrossingItemFindResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardFindResult_t> quickestToWinDaysFindResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardFindResult_t> quickestToWinTimePlayedFindResult = new CallResult<LeaderboardFindResult_t>();

    public static GameServicesManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(this.gameObject);

        SignIn();
    }

    void Update()
    {
        // Steam answers calls (as the leaderboard look-ups) only while its callbacks are run.
        if (authenticated)
        {
            SteamAPI.RunCallbacks();
        }
    }

    void OnDestroy()
    {
        if (instance == this && authenticated)
        {
            SteamAPI.Shutdown();
            authenticated = false;
        }
    }

    #region Sign-in
    /// <summary>
    /// Signed in to the game services: the Steam API started for this game.
    /// </summary>
    public bool Authenticated
    {
        get { return authenticated; }
    }

    public string UserName
    {
        get { return authenticated ? SteamFriends.GetPersonaName() : ""; }
    }

    /// <summary>
    /// Signs in when signed out. Signed in, there is nothing to do: the user signs out of Steam
    /// itself (the window keeps the button disabled then).
    /// </summary>
    public void LoginButton()
    {
        if (!authenticated)
        {
            SignIn();
        }
    }

    private void SignIn()
    {
        authenticated = SteamAPI.Init();
        if (!authenticated)
        {
            Debug.LogWarning("Game services: Steam is not available, not signed in");
            return;
        }
        Debug.Log("Game services: signed in as " + SteamFriends.GetPersonaName());
        FindLeaderboards();
    }
    #endregion

    #region Leaderboards
    public SteamLeaderboard_t TopGrossingDealersLeaderboard { get { return topGrossingDealersLeaderboard; } }
    public SteamLeaderboard_t TopGrossingDealers4WeeksLeaderboard { get { return topGrossingDealers4WeeksLeaderboard; } }
    public SteamLeaderboard_t TopGrossingDealers16WeeksLeaderboard { get { return topGrossingDealers16WeeksLeaderboard; } }
    public SteamLeaderboard_t TopGrossingItemLeaderboard { get { return topGrossingItemLeaderboard; } }
    public SteamLeaderboard_t TopQuickestDealersToWinDaysLeaderboard { get { return topQuickestDealersToWinDaysLeaderboard; } }
    public SteamLeaderboard_t TopQuickestDealersToWinTimePlayedLeaderboard { get { return topQuickestDealersToWinTimePlayedLeaderboard; } }

    /// <summary>
    /// Asks Steam for the handle of each board; each answer fills its handle.
    /// </summary>
    private void FindLeaderboards()
    {
        topGrossingDealersFindResult.Set(SteamUserStats.FindLeaderboard(TOP_GROSSING_DEALERS_LEADERBOARD),
            (result, failure) => { if (IsFound(TOP_GROSSING_DEALERS_LEADERBOARD, result, failure)) topGrossingDealersLeaderboard = result.m_hSteamLeaderboard; });
        topGrossingDealers4WeeksFindResult.Set(SteamUserStats.FindLeaderboard(TOP_GROSSING_DEALERS_4_WEEKS_LEADERBOARD),
            (result, failure) => { if (IsFound(TOP_GROSSING_DEALERS_4_WEEKS_LEADERBOARD, result, failure)) topGrossingDealers4WeeksLeaderboard = result.m_hSteamLeaderboard; });
        topGrossingDealers16WeeksFindResult.Set(SteamUserStats.FindLeaderboard(TOP_GROSSING_DEALERS_16_WEEKS_LEADERBOARD),
            (result, failure) => { if (IsFound(TOP_GROSSING_DEALERS_16_WEEKS_LEADERBOARD, result, failure)) topGrossingDealers16WeeksLeaderboard = result.m_hSteamLeaderboard; });
        topGrossingItemFindResult.Set(SteamUserStats.FindLeaderboard(TOP_GROSSING_ITEM_LEADERBOARD),
            (result, failure) => { if (IsFound(TOP_GROSSING_ITEM_LEADERBOARD, result, failure)) topGrossingItemLeaderboard = result.m_hSteamLeaderboard; });
        quickestToWinDaysFindResult.Set(SteamUserStats.FindLeaderboard(QUICKEST_TO_WIN_DAYS_LEADERBOARD),
            (result, failure) => { if (IsFound(QUICKEST_TO_WIN_DAYS_LEADERBOARD, result, failure)) topQuickestDealersToWinDaysLeaderboard = result.m_hSteamLeaderboard; });
        quickestToWinTimePlayedFindResult.Set(SteamUserStats.FindLeaderboard(QUICKEST_TO_WIN_TIME_PLAYED_LEADERBOARD),
            (result, failure) => { if (IsFound(QUICKEST_TO_WIN_TIME_PLAYED_LEADERBOARD, result, failure)) topQuickestDealersToWinTimePlayedLeaderboard = result.m_hSteamLeaderboard; });
    }

    private static bool IsFound(string leaderboardName, LeaderboardFindResult_t result, bool failure)
    {
        if (failure || result.m_bLeaderboardFound == 0)
        {
            Debug.LogError("Steam leaderboard " + leaderboardName + " not found");
            return false;
        }
        Debug.Log("Steam leaderboard " + leaderboardName + " found: " + result.m_hSteamLeaderboard.m_SteamLeaderboard);
        return true;
    }

    public void ShowLeaderboards()
    {
        if (authenticated)
        {
            SteamFriends.ActivateGameOverlay(OVERLAY_STATS);
        }
    }

    public void ShowAchievements()
    {
        if (authenticated)
        {
            SteamFriends.ActivateGameOverlay(OVERLAY_ACHIEVEMENTS);
        }
    }

    public bool LeaderboardButtonIsOk()
    {
        return authenticated;
    }
    #endregion

    #region Cloud save
    private static string CloudSavegamePath
    {
        get { return Path.Combine(Application.persistentDataPath, CLOUD_FOLDER, CLOUD_SAVEGAME_FILENAME); }
    }

    /// <summary>
    /// There is a local save to upload.
    /// </summary>
    public bool UploadCloudButtonIsOk()
    {
        return authenticated && SaveService.SavegameExists();
    }

    /// <summary>
    /// There is a save in the cloud to download.
    /// </summary>
    public bool DownloadCloudButtonIsOk()
    {
        return authenticated && File.Exists(CloudSavegamePath);
    }

    /// <summary>
    /// Copies the local save to the cloud, then tells the window that asked how it went.
    /// </summary>
    public void UploadToCloud()
    {
        bool isOk = false;
        try
        {
            Game game = SaveService.LoadGame();
            if (game != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(CloudSavegamePath));
                File.WriteAllText(CloudSavegamePath, game.ToJson());
                isOk = true;
                Debug.Log("Game uploaded to cloud: " + CloudSavegamePath);
            }
            else
            {
                Debug.LogError("Upload to cloud: no readable local save");
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVE_C", e.Message);
        }
        NotifyOperationResult(isOk);
    }

    /// <summary>
    /// Replaces the local save with the cloud one (through the main menu when it is open, so its
    /// Continue button follows), then tells the window that asked how it went.
    /// </summary>
    public void DownloadFromCloud()
    {
        bool isOk = false;
        try
        {
            string cloudData = File.ReadAllText(CloudSavegamePath);
            MainMenuManager mainMenu = FindObjectOfType<MainMenuManager>();
            if (mainMenu != null)
            {
                isOk = mainMenu.LoadStringFromCloud(cloudData);
            }
            else
            {
                isOk = SaveService.SaveFromCloud(cloudData) != null;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        NotifyOperationResult(isOk);
    }

    private void NotifyOperationResult(bool isOk)
    {
        GPGWindowCanvas gpgWindow = FindObjectOfType<GPGWindowCanvas>();
        if (gpgWindow != null)
        {
            gpgWindow.GPGOperationSuccesful(isOk);
            return;
        }
        EndDayManager endDayManager = FindObjectOfType<EndDayManager>();
        if (endDayManager != null)
        {
            endDayManager.GPGOperationSuccesful(isOk);
        }
    }
    #endregion
}
