/*
 * Drives the main menu screen. Start reads the local savegame, falling back to a backup copy, and
 * clears localized NPC speeches and item descriptions when the save's language differs from the
 * current localization. It then labels and enables or disables the continue button, shows the
 * disclaimer if it has not been shown yet, and starts a coroutine that keeps the game services
 * nickname current. Cloud loads replace the shared loadedGame field and re-enable continue.
 * StartGame and ContinueGame share the buttonPressed flag so that repeated taps are ignored while
 * one action is in progress.
 */
using Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject disclaimerWindowPrefab;
    [SerializeField]
    private GameObject infiniteModeWindowPrefab;
    [SerializeField]
    private GameObject gpgWindowPrefab;

    [SerializeField]
    private GameObject gpgButton;
    [SerializeField]
    private GameObject goPremiumButton;
    [SerializeField]
    private GameObject shareButton;
    [SerializeField]
    private GameObject continueButton;
    [SerializeField]
    private GameObject versionObject;

    private AudioSource sfx;

    public AudioClip buttonSound;
    public AudioClip warningSound;
    public AudioClip premiumSound;

    public GenericOkCancelWindowCanvas overrideGameWindow;

    private bool gpgLoggedIn;
    private Text gpgNicknameText;

    public bool convertSavegame;

    private Game loadedGame;

    private bool buttonPressed;

    void Awake()
    {
        goPremiumButton.SetActive(false);
        // Cached in Awake so it is already set when Start launches the nickname coroutine, because
        // Awake runs before Start.
        gpgNicknameText = gpgButton.GetComponentInChildren<Text>();
        if (!ShareManager.IsShareEnabled())
        {
            shareButton.SetActive(false);
        }
    }

    void Start()
    {
        // Initialize referecences
        sfx = GetComponent<AudioSource>();

        // Set texts
        versionObject.GetComponent<Text>().text = GlobalConstants.VERSION;
        continueButton.GetComponentInChildren<Text>().text = TextManager.Continue();
        // With no savegame the continue button is disabled and loadedGame stays null.
        if (!SaveService.SavegameExists())
        {
            continueButton.GetComponent<Button>().interactable = false;
        } else
        {
            try
            {
                // Plain-text conversion runs only inside the editor, and only when convertSavegame
                // is ticked in the inspector.
                if (Application.isEditor && convertSavegame)
                {
                    // utility for convert clean savegames 
                    SaveService.ConvertSavegameInPlainText();
                }

                // load game and update texts
                loadedGame = SaveService.LoadGame();
                // If the main save fails to load, the backup is tried next. If that also returns
                // null, an error window is shown and Start returns at once, so the disclaimer
                // check and the nickname coroutine below are skipped.
                if (loadedGame == null)
                {
                    // try to se backup
                    loadedGame = SaveService.CopyBackupAndLoadGame();
                    if (loadedGame == null)
                    {
                        GameManager.PrintErrorWindow(TextManager.GetSavegameIssueDescription(), "ALERT_MAINMENU_NO_LOAD");
                        return;
                    }
                    else
                    {
                        // The backup loaded, so the player is told and loading goes on with the
                        // backup data.
                        GameManager.PrintErrorWindow(TextManager.GetBackupLoadedDescription(), "ALERT_MAINMENU_BACKUP");
                    }
                } 
                
                // Check language
                if (loadedGame.Language != LocalizationService.Instance.Localization)
                {
                    // delete all descriptions if language is wrong
                    
                    // NPCs
                    if (loadedGame.NpcAssetInfoList != null)
                    {
                        // Only entries that are not null and have non-empty text are reset. Null
                        // NPC entries and empty speeches are left as they are.
                        foreach (var npc in loadedGame.NpcAssetInfoList)
                        {
                            if (npc != null && !string.IsNullOrEmpty(npc.NpcStartingSpeech))
                            {
                                npc.ResetNpcStartingSpeech();
                                npc.Npc.Item.ResetDescription();
                            }
                        }
                    }

                    // items
                    if (loadedGame.Shop.InventoryList != null)
                    {
                        foreach (var invItem in loadedGame.Shop.InventoryList)
                        {
                            // Inventory entries with no item or an empty description are skipped.
                            if (invItem != null && invItem.Item != null && !string.IsNullOrEmpty(invItem.Item.Description))
                            {
                                invItem.Item.ResetDescription();
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception during loading is logged and reported under LOAD_M. Start then
                // carries on to the label and disclaimer steps, with loadedGame holding whatever
                // was assigned before the throw.
                Debug.LogException(e);
                AnalyticsService.ReportError("LOAD_M", e.Message);
            }

            // Continue button label
            if (loadedGame != null && loadedGame.InfiniteMode)
            {
                continueButton.transform.GetComponentInChildren<Text>().text = TextManager.JustOneMoreDay();
            }            
        }

        // MandatoryReadingRequired Window
        if (!GameManager.Instance.DisclaimerDisplayed)
        {
            // The flag lives on GameManager.Instance, so returning to the menu does not show the
            // disclaimer a second time while that flag stays true.
            Instantiate(disclaimerWindowPrefab);
            GameManager.Instance.DisclaimerDisplayed = true;
        }

        // Init GPG
        StartCoroutine(UpdateGPGNickname());
    }

    void OnDestroy()
    {
        StopCoroutine(UpdateGPGNickname());
    }

    /// <summary>
    /// Each pass stores the current auth state, writes the user name or the not-logged-in text,
    /// then waits until Authenticated differs from the stored value. For example, a change from
    /// false to true wakes the loop and the user name replaces the placeholder.
    /// </summary>
    private IEnumerator UpdateGPGNickname()
    {
        while (true)
        {
            gpgLoggedIn = GameServicesManager.Instance.Authenticated;

            gpgNicknameText.text = gpgLoggedIn ? GameServicesManager.Instance.UserName : TextManager.GPGWindowNotLoggedIn();

            // Wait until the login state changes
            yield return new WaitWhile(() => gpgLoggedIn == GameServicesManager.Instance.Authenticated);
        }
    }

    /// <summary>
    /// Both overloads go through SaveService.SaveFromCloud and the same processing, and return
    /// false when that yields null.
    /// </summary>
    public bool LoadBytesFromCloud(byte[] cloudData)
    {
        loadedGame = SaveService.SaveFromCloud(cloudData);
        return ProcessLoadedGameFromCloud();
    }

    public bool LoadStringFromCloud(string cloudData)
    {
        loadedGame = SaveService.SaveFromCloud(cloudData);
        return ProcessLoadedGameFromCloud();
    }

    bool ProcessLoadedGameFromCloud()
    {
        if (loadedGame == null)
        {
            string errorMessage = "LOAD_C is null";
            Debug.LogError(errorMessage);
            AnalyticsService.ReportError("LOAD_C", errorMessage);
            return false;
        }

        // The label is reset to Continue first, so an earlier infinite-mode label is replaced when
        // the cloud save is not in infinite mode. The button is enabled because it may have been
        // disabled in Start when no local save existed.
        continueButton.GetComponentInChildren<Text>().text = TextManager.Continue();
        continueButton.GetComponent<Button>().interactable = true;

        if (loadedGame.InfiniteMode)
        {
            continueButton.GetComponentInChildren<Text>().text = TextManager.JustOneMoreDay();
        }

        return true;
    }

    public void StartGame(bool goAnyway = false)
    {
        // When the override window opens, the flag is cleared so the player can press again. When
        // a new game starts, it stays true, and later calls on this instance do nothing.
        if (!buttonPressed)
        {
            buttonPressed = true;
            // An existing save triggers the override warning unless goAnyway is true.
            if (SaveService.SavegameExists() && !goAnyway)
            {
                // Warning for override save
                sfx.clip = warningSound;
                Utils.PlayEffectAudioSource(sfx);

                Instantiate(overrideGameWindow).InitializeForMainMenuOverrideSave();

                buttonPressed = false;
            }
            else
            {
                AnalyticsService.StartNewGame();

                Utils.PlayEffectAudioSource(sfx, buttonSound);

                GameManager.Instance.StartNewGame();

                LevelManager.Instance.StartGame();
            }
        }
    }

    public void ContinueGame(bool goAnyway = false)
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            // The infinite-mode tip window appears only for an infinite-mode save, when goAnyway
            // is false and the tip has not been hidden in options. Otherwise the loaded game is
            // handed to LevelManager.
            if (loadedGame != null && loadedGame.InfiniteMode && !goAnyway && !OptionsService.IsTutorialTipHidden(TutorialTip.INFINITE_MODE))
            {
                Instantiate(infiniteModeWindowPrefab).GetComponent<GenericWindow>().PrintOnWindow(TextManager.InfiniteModeTitle(), TextManager.InfiniteModeDescription(), false, false);

                buttonPressed = false;
            }
            else
            {
                Utils.PlayEffectAudioSource(sfx, buttonSound);

                LevelManager.Instance.LoadGame(loadedGame);
            }
        }
    }

    public void ViewInfoButton()
    {
        Utils.PlayEffectAudioSource(sfx, buttonSound);

        Instantiate(disclaimerWindowPrefab);
    }

    public void GetFullVersionButton()
    {
        Utils.PlayEffectAudioSource(sfx, premiumSound);

        Instantiate(AssetBundleManager.Instance.GetGoPremiumWindow());
    }

    public void ChangeLanguageButton()
    {
        LevelManager.Instance.LoadChooseLanguage();
    }

    public void GPGButton()
    {
        Utils.PlayEffectAudioSource(sfx, buttonSound);
        Instantiate(gpgWindowPrefab);
    }

    public void ShareButton()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.SHARE_GAME);

        // Requires a ShareManager component on this same GameObject.
        GetComponent<ShareManager>().Share(ShareManager.ShareType.GAME);
    }
}
