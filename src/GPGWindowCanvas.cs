/*
 * Drives a panel for cloud saves and game services. Start looks up the title, the login button and
 * four action buttons under GenericWindow, then starts a coroutine that refreshes their text and
 * interactable state from GameServicesManager. Upload and download first open a progress popup
 * with its OK button disabled, store it in processingWindow, and then hand off to
 * GameServicesManager. GPGOperationSuccesful later closes that popup and opens a result window, so
 * it needs an earlier UploadToCloud or DownloadFromCloud call to have set processingWindow. The
 * completedWindow prefab is used for both the progress popup and the result popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Texture_Downloader.Scripts;
using UnityEngine.UI;

public class GPGWindowCanvas : MonoBehaviour
{
    Text title;
    Text loginLogoutLabel;
    Button uploadToCloudButton, downloadFromCloudButton, achievementsButton, leaderboardsButton;
    GameObject loginLogoutButtonObject;
    AudioSource sfx;
    public AudioClip warningSound;
    /// <summary>
    /// Window spawned when a download would overwrite an existing local save.
    /// </summary>
    public GenericOkCancelWindowCanvas overrideGameWindow;
    public GenericWindow completedWindow;
    GenericWindow processingWindow;

    // Use this for initialization
    void Start()
    {
        sfx = GetComponent<AudioSource>();
        title = transform.Find("GenericWindow/Title").GetComponent<Text>();
        loginLogoutButtonObject = transform.Find("GenericWindow/GPGLogin").gameObject;
        loginLogoutLabel = loginLogoutButtonObject.transform.GetComponentInChildren<Text>();
        uploadToCloudButton = transform.Find("GenericWindow/GPGUploadToCloud").GetComponent<Button>();
        downloadFromCloudButton = transform.Find("GenericWindow/GPGDownloadFromCloud").GetComponent<Button>();
        achievementsButton = transform.Find("GenericWindow/GPGAchievements").GetComponent<Button>();
        leaderboardsButton = transform.Find("GenericWindow/GPGLeaderboards").GetComponent<Button>();

        StartCoroutine(UpdateLabelsAndButtons());
    }

    private void OnDestroy()
    {
        StopCoroutine(UpdateLabelsAndButtons());
    }

    /// <summary>
    /// Runs for the object's lifetime. Each pass writes the labels and button states, then suspends
    /// until Authenticated differs from the value read at the start of that pass. So each login or
    /// logout triggers exactly one refresh. The leaderboard, upload and download checks are re-read
    /// only on those changes.
    /// </summary>
    IEnumerator UpdateLabelsAndButtons()
    {
        while (true)
        {
            // Update labels
            var loggedIn = GameServicesManager.Instance.Authenticated;
            title.text = loggedIn ? GameServicesManager.Instance.UserName : TextManager.GPGWindowNotLoggedIn();
            loginLogoutLabel.text = TextManager.GPGLogin(loggedIn);

            // Update buttons
            loginLogoutButtonObject.GetComponent<Button>().interactable = IsLoginLogoutButtonInteractable(loggedIn);
            achievementsButton.interactable = loggedIn;
            leaderboardsButton.interactable = GameServicesManager.Instance.LeaderboardButtonIsOk();
            uploadToCloudButton.interactable = GameServicesManager.Instance.UploadCloudButtonIsOk();
            downloadFromCloudButton.interactable = GameServicesManager.Instance.DownloadCloudButtonIsOk();
            yield return new WaitWhile(() => loggedIn == GameServicesManager.Instance.Authenticated);
        }
    }

    /// <summary>
    /// Returns false only when logged in on iOS or Windows 64. For example, a logged-in Android
    /// user gets true, so the button stays usable for logout. While logged out, every platform gets
    /// true.
    /// </summary>
    bool IsLoginLogoutButtonInteractable(bool isLoggedIn)
    {
        //secondary condition as in "login/logout not allowed if already logged in" on platforms
        //whose Social.localUser cannot distinguish between authenticated and nonAuthenticated
        if (isLoggedIn)
        {
            if (Utils.IsIOSPlatformOrTarget() || Utils.IsWindows64PlatformOrTarget())
                return false;
        }
        return true;
    }

    public void GPGLoginButton()
    {
        GameServicesManager.Instance.LoginButton();
    }

    public void GPGAchievementsButton()
    {
        // Ignores the click unless authenticated, whatever the button's interactable state.
        if (!GameServicesManager.Instance.Authenticated)
            return;
        GameServicesManager.Instance.ShowAchievements();
    }

    public void GPGLeaderboardsButton()
    {
        if (!GameServicesManager.Instance.Authenticated)
            return;
        GameServicesManager.Instance.ShowLeaderboards();
    }

    /// <summary>
    /// goAnyway skips the overwrite check. With a local save and goAnyway false, only the warning
    /// sound and the override window appear, and no download starts. With no save, or with goAnyway
    /// true, the progress popup opens and the download begins.
    /// </summary>
    public void DownloadFromCloud(bool goAnyway)
    {
        if(!GameServicesManager.Instance.DownloadCloudButtonIsOk())
        {
            return;
        }

        if(SaveService.SavegameExists() && !goAnyway)
        {
            sfx.clip = warningSound;
            Utils.PlayEffectAudioSource(sfx);
            GenericOkCancelWindowCanvas gameOverrideWindow = Instantiate(overrideGameWindow);
            gameOverrideWindow.InitializeForGPGDownloadOverrideLocalSave();
            return;
        }

        //display non-closable popup (only ok after complete)
        processingWindow = Instantiate(completedWindow);
        processingWindow.PrintOnWindow(TextManager.Wait(), TextManager.OperationInProgress());
        processingWindow.DisableOkButton();

        GameServicesManager.Instance.DownloadFromCloud();
    }

    public void UploadToCloud()
    {
        if (!GameServicesManager.Instance.UploadCloudButtonIsOk())
        {
            return;
        }

        //display non-closable popup (only ok after complete)
        processingWindow = Instantiate(completedWindow);
        processingWindow.PrintOnWindow(TextManager.Wait(), TextManager.OperationInProgress());
        processingWindow.DisableOkButton();

        GameServicesManager.Instance.UploadToCloud();
    }

    /// <summary>
    /// Presses OK on the progress popup to close it, then opens a new window with the completed or
    /// failed message depending on isOk.
    /// </summary>
    public void GPGOperationSuccesful(bool isOk)
    {
        processingWindow.OkButton();
        if (isOk)
        {
            var completedGenericWindow = Instantiate(completedWindow);
            completedGenericWindow.PrintOnWindow(TextManager.Ok(), TextManager.OperationCompleted());
        }
        else
        {
            var completedGenericWindow = Instantiate(completedWindow);
            completedGenericWindow.PrintOnWindow(TextManager.Warning(), TextManager.OperationFailed());
        }
    }
}
