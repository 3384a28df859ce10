/*
 * Persists player options and tutorial tip visibility in Unity PlayerPrefs through static
 * properties and helpers. Booleans are stored as ints, where 1 reads as true and any other stored
 * value reads as false. Each getter falls back to a default constant when its key is absent.
 * Analytics consent has a third "not set yet" state. Each tutorial tip maps to its own key.
 */
using UnityEngine;

public static class OptionsService
{
    private const float DEFAULT_MUSIC_VOLUME = 0.5f;
    private const float DEFAULT_EFFECTS_VOLUME = 0.5f;
    private const int DEFAULT_SKIP_QUEUE = 0;
    private const int DEFAULT_RATE_US_DISPLAYED = 0;
    /// <summary>
    /// Social-platform login is the only boolean option that reads true before it is ever set.
    /// </summary>
    private const int DEFAULT_LOGIN_WITH_GPG = 1;
    private const int DEFAULT_SHOW_BETA_UPDATES = 0;
    public const string DEFAULT_LOCALIZATION_ID = "";
    /// <summary>
    /// -1 marks "not set yet", which AnalyticsConsent reports as null.
    /// </summary>
    private const int DEFAULT_ANALYTICS_CONSENT = -1;
    private const int DEFAULT_HIDE_TUTORIAL_TIP = 0;

    // TUTORIAL TIPS OPTIONS
    private const string HIDE_START_DAY_TIP = "HIDE_START_DAY_TIP";
    private const string HIDE_MAIN_GAME_TIP = "HIDE_MAIN_GAME_TIP";
    private const string HIDE_INVENTORY_TIP = "HIDE_INVENTORY_TIP";
    private const string HIDE_PC_SKILLS_TIP = "HIDE_PC_SKILLS_TIP";
    private const string HIDE_END_DAY_TIP = "HIDE_END_DAY_TIP";
    private const string HIDE_SELL_FAKE_TIP = "HIDE_SELL_FAKE_TIP";
    private const string HIDE_LETS_DEAL_TIP = "HIDE_LETS_DEAL_TIP";
    private const string HIDE_EMPLOYEES_TIP = "HIDE_EMPLOYEES_TIP";
    private const string HIDE_EVENTS_TIP = "HIDE_EVENTS_TIP";
    private const string HIDE_RECURRENT_TIP = "HIDE_RECURRENT_TIP";
    private const string HIDE_INFINITE_MODE = "HIDE_INFINITE_MODE";
    private const string HIDE_LOCK_ITEM = "HIDE_LOCK_ITEM";

    private const string EFFECTS_VOLUME = "FX_VOLUME";
    private const string MUSIC_VOLUME = "MUSIC_VOLUME";
    private const string SKIP_QUEUE = "SKIP_QUEUE";
    private const string LOGIN_WITH_GPG = "LOGIN_WITH_GPG";
    private const string RATE_US_DISPLAYED = "RATE_US_DISPLAYED";
    private const string SHOW_BETA_UPDATES = "SHOW_BETA_UPDATES";
    private const string LOCALIZATION_ID = "LOCALIZATION_ID";
    /// <summary>
    /// These strings are the PlayerPrefs keys; renaming one makes its stored value unreadable and
    /// the getter return its default.
    /// </summary>
    private const string ANALYTICS_CONSENT = "ANALYTICS_CONSENT"; //0 = false, 1 = true, -1 = Not set yet

    public static bool RateUsDisplayed
    {
        get { return PlayerPrefs.GetInt(RATE_US_DISPLAYED, DEFAULT_RATE_US_DISPLAYED) == 1; }
        set { PlayerPrefs.SetInt(RATE_US_DISPLAYED, value ? 1 : 0); }
    }

    public static bool SkipQueue
    {
        get { return PlayerPrefs.GetInt(SKIP_QUEUE, DEFAULT_SKIP_QUEUE) == 1; }
        set { PlayerPrefs.SetInt(SKIP_QUEUE, value ? 1 : 0); }
    } 

    public static bool LoginWithSocialPlatform
    {
        get { return PlayerPrefs.GetInt(LOGIN_WITH_GPG, DEFAULT_LOGIN_WITH_GPG) == 1; }
        set { PlayerPrefs.SetInt(LOGIN_WITH_GPG, value ? 1 : 0); }
    }

    public static bool ShowBetaUpdates
    {
        get { return PlayerPrefs.GetInt(SHOW_BETA_UPDATES, DEFAULT_SHOW_BETA_UPDATES) == 1; }
        set { PlayerPrefs.SetInt(SHOW_BETA_UPDATES, value ? 1 : 0); }
    }

    public static string LocalizationId
    {
        get { return PlayerPrefs.GetString(LOCALIZATION_ID, DEFAULT_LOCALIZATION_ID); }
        set { PlayerPrefs.SetString(LOCALIZATION_ID, value); }
    }

    public static bool? AnalyticsConsent
    {
        get {
            int analyticsConsentValue = PlayerPrefs.GetInt(ANALYTICS_CONSENT, DEFAULT_ANALYTICS_CONSENT);
            if(analyticsConsentValue == -1)
            {
                // Returns null until a value is first written; any stored value other than -1 or 1
                // reads as false.
                return null;
            } else 
            {
                return analyticsConsentValue == 1;
            }
        }
        set {
            // Consent can only be written as true or false; once set, this setter cannot return it
            // to the unset state.
            if(value == null)
            {
                throw new UnityException ("AnalyticsConsent cannot be set to null");
            }
            PlayerPrefs.SetInt(ANALYTICS_CONSENT, (bool) value ? 1 : 0); 
        }

    }

    public static float EffectsVolume
    {
        get
        {
            return PlayerPrefs.GetFloat(EFFECTS_VOLUME, DEFAULT_EFFECTS_VOLUME);
        }

        set {
            // Values within 0.01 of the ends snap to exactly 0 or 1, and out-of-range inputs are
            // clamped the same way (e.g. -0.5 is stored as 0, 1.5 as 1).
            if (value <= 0.01f)
            {
                PlayerPrefs.SetFloat(EFFECTS_VOLUME, 0);
            }
            else
            if (value >= 0.99f)
            {
                PlayerPrefs.SetFloat(EFFECTS_VOLUME, 1.0f);
            } else
            {
                PlayerPrefs.SetFloat(EFFECTS_VOLUME, value);
            }
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat(MUSIC_VOLUME, DEFAULT_MUSIC_VOLUME);
        }

        set
        {
            if (value <= 0.01f)
            {
                PlayerPrefs.SetFloat(MUSIC_VOLUME, 0);
            }
            else
            if (value >= 0.99f)
            {
                PlayerPrefs.SetFloat(MUSIC_VOLUME, 1.0f);
            }
            else
            {
                PlayerPrefs.SetFloat(MUSIC_VOLUME, value);
            }
        }
    }

    public static bool IsTutorialTipHidden(TutorialTip tutorialTip)
    {
        // A tip with no stored key counts as visible.
        return PlayerPrefs.GetInt(GetTutorialTipOption(tutorialTip), DEFAULT_HIDE_TUTORIAL_TIP) == 1;
    }

    public static void SetTutorialTipHidden(TutorialTip tutorialTip, bool hide)
    {
        int playerPrefsSetting = hide? 1: 0;
        PlayerPrefs.SetInt(GetTutorialTipOption(tutorialTip), playerPrefsSetting);
    }

    public static void HideAllTutorialTips()
    {
        // Every enum value is visited, so a TutorialTip missing from GetTutorialTipOption makes
        // this and the other bulk helpers throw.
        foreach (TutorialTip tip in System.Enum.GetValues(typeof(TutorialTip)))
        {
            PlayerPrefs.SetInt(GetTutorialTipOption(tip), 1);
        }
    }

    /// <summary>
    /// Returns false as soon as one tip is visible; with mixed states, both this and
    /// AllTutorialTipsAreVisible return false.
    /// </summary>
    public static bool AllTutorialTipsAreHidden()
    {
        foreach (TutorialTip tip in System.Enum.GetValues(typeof(TutorialTip)))
        {
            bool areHidden = IsTutorialTipHidden(tip);
            if(!areHidden)
            {
                return false;
            }
        }
        return true;
    }

    public static void ShowAllTutorialTips()
    {
        foreach (TutorialTip tip in System.Enum.GetValues(typeof(TutorialTip)))
        {
            PlayerPrefs.SetInt(GetTutorialTipOption(tip), 0);
        }
    }

    public static bool AllTutorialTipsAreVisible()
    {
        foreach (TutorialTip tip in System.Enum.GetValues(typeof(TutorialTip)))
        {
            bool areHidden = IsTutorialTipHidden(tip);
            if (areHidden)
            {
                return false;
            }
        }
        return true;
    }

    private static string GetTutorialTipOption(TutorialTip tutorialTip)
    {
        switch (tutorialTip)
        {
            case TutorialTip.START_DAY:
                return HIDE_START_DAY_TIP;
            case TutorialTip.MAIN_GAME:
                return HIDE_MAIN_GAME_TIP;
            case TutorialTip.INVENTORY:
                return HIDE_INVENTORY_TIP;
            // PG_DETAILS is stored under the PC skills key.
            case TutorialTip.PG_DETAILS:
                return HIDE_PC_SKILLS_TIP;
            case TutorialTip.END_DAY:
                return HIDE_END_DAY_TIP;
            case TutorialTip.SELL_FAKE:
                return HIDE_SELL_FAKE_TIP;
            case TutorialTip.LETS_DEAL:
                return HIDE_LETS_DEAL_TIP;
            case TutorialTip.EMPLOYEES:
                return HIDE_EMPLOYEES_TIP;
            case TutorialTip.EVENTS:
                return HIDE_EVENTS_TIP;
            case TutorialTip.RECURRENT:
                return HIDE_RECURRENT_TIP;
            case TutorialTip.INFINITE_MODE:
                return HIDE_INFINITE_MODE;
            case TutorialTip.LOCK_ITEM:
                return HIDE_LOCK_ITEM;
            default:
                throw new UnityException("Tutorial Tip " + tutorialTip.ToString() + " not handled in optionService");
        }
    }
}
