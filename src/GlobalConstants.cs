/*
 * Holds static build and link settings and chooses per-platform values at runtime. Each
 * platform-dependent member tests Android, then iOS, then 64-bit Windows through Utils, and
 * returns the first match. When no test matches, it logs an error and returns a fallback. VERSION
 * is built once, when the class is first initialized, from the application version, the platform
 * code letter and the platform build number.
 */
using System;
using UnityEngine;

public class GlobalConstants
{
    /// <summary>
    /// Built as "V. " plus the version, "_", the code letter, the build number and "-P". It reads
    /// only constant values through the properties, so its place ahead of the other static fields
    /// does not affect the result.
    /// </summary>
    public static readonly String VERSION = "V. " + Application.version + "_" + BuildCodePerCurrentPlatform + BuildNumberPerCurrentPlatform + "-P";
    
    /// <summary>
    /// A compile-time constant, so any branch on it is fixed when the game is built.
    /// </summary>
    public const bool IS_PAID_VERSION = true;
    
	// Build letter Codes
    private const string BUILD_CODE_ANDROID = "A";
    private const string BUILD_CODE_IOS = "I";
    private const string BUILD_CODE_WINDOWS = "W";
	
    // Store URLs
    private static readonly String ANDROID_STORE_URL = "https://play.google.com/store/apps/details?id="+Application.identifier;
    /// <summary>
    /// The caller's medium text is appended unescaped inside the already percent-encoded referrer
    /// value, so callers must pass it URL-safe.
    /// </summary>
    private const String ANDROID_PREMIUM_STORE_URL_WITHOUT_MEDIUM = "https://play.google.com/store/apps/details?id=com.DrabelorEntertainment.DealersLifeFull&referrer=utm_source%3Dingame%26utm_medium%3D";
    private static readonly String ANDROID_RATE_US_URL = "market://details?id="+Application.identifier;
	private const String IOS_LITE_ID = "1436631813";
    private const String IOS_PREMIUM_ID = "1438244426";
	private static readonly String IOS_STORE_URL = "https://itunes.apple.com/app/id"+ IOS_PREMIUM_ID;
    private static readonly String IOS_PREMIUM_STORE_URL = "https://itunes.apple.com/app/id" + IOS_PREMIUM_ID;
	/// <summary>
	/// The review link is the store link plus a query action, so it always follows the id that
	/// IOS_STORE_URL uses.
	/// </summary>
	private static readonly String IOS_RATE_US_URL = IOS_STORE_URL+"?action=write-review";
    private static readonly String STEAM_STORE_URL = "https://store.steampowered.com/app/" + 982270;
    private static readonly String STEAM_RATE_US_URL = "https://store.steampowered.com/recommended/recommendgame/" + 982270;

    /// <summary>
    /// When no platform check matches, it returns an empty string after logging, so callers get an
    /// empty link rather than an exception.
    /// </summary>
    public static string StoreURL
    {
        get
        {
            if (Utils.IsAndroidPlatformOrTarget())
            {
                return ANDROID_STORE_URL;
            }
            if (Utils.IsIOSPlatformOrTarget())
            {
                return IOS_STORE_URL;
            }
            if (Utils.IsWindows64PlatformOrTarget())
            {
                return STEAM_STORE_URL;
            }
            Debug.LogError("Trying to extract store URL for an unknown platform");
            return "";
        }
    }
    
    /// <summary>
    /// Uses the same platform order and empty-string fallback as StoreURL.
    /// </summary>
    public static string RateUsURL
    {
        get
        {
            if (Utils.IsAndroidPlatformOrTarget())
            {
                return ANDROID_RATE_US_URL;
            }
            if (Utils.IsIOSPlatformOrTarget())
            {
                return IOS_RATE_US_URL;
            }
            if (Utils.IsWindows64PlatformOrTarget())
            {
                return STEAM_RATE_US_URL;
            }
            Debug.LogError("Trying to extract Rate Us URL for an unknown platform");
            return "";
        }
    }

    /// <summary>
    /// The fallback "X" keeps VERSION well-formed on a platform none of the checks recognise.
    /// </summary>
    private static string BuildCodePerCurrentPlatform
    {
        get
        {
            if (Utils.IsAndroidPlatformOrTarget())
            {
                return BUILD_CODE_ANDROID;
            }
            if (Utils.IsIOSPlatformOrTarget())
            {
                return BUILD_CODE_IOS;
            }
            if (Utils.IsWindows64PlatformOrTarget())
            {
                return BUILD_CODE_WINDOWS;
            }
            Debug.LogError("Trying to extract build code for an unknown platform");
            return "X";
        }
   
    }
    
    /// <summary>
    /// Returns a fallback of 1 when no platform matches, so VERSION still ends in a number.
    /// </summary>
    public static int BuildNumberPerCurrentPlatform
    {
        get
        {
            if (Utils.IsAndroidPlatformOrTarget())
            {
                return BuildNumbers.ANDROID_BUILD_NUMBER;
            }
            if (Utils.IsIOSPlatformOrTarget())
            {
                return BuildNumbers.IOS_BUILD_NUMBER;
            }
            if (Utils.IsWindows64PlatformOrTarget())
            {
                return BuildNumbers.WIN_BUILD_NUMBER;
            }
            Debug.LogError("Trying to extract build number for an unknown platform");
            return 1;
        }
    }
    
    /// <summary>
    /// Only Android uses the medium. iOS returns a fixed link, and every other platform, Windows
    /// included, gets an empty string and an error log.
    /// </summary>
    public static String GetPremiumStoreURLWithMedium(String medium)
    {
        if (Utils.IsAndroidPlatformOrTarget())
        {
            return ANDROID_PREMIUM_STORE_URL_WITHOUT_MEDIUM + medium;
        }
		if (Utils.IsIOSPlatformOrTarget())
		{
			return IOS_PREMIUM_STORE_URL;
		}
		Debug.LogError("Trying to extract premium store URL for an unknown platform");
        return "";
    }

    /// <summary>
    /// Design resolution. 1600 / 900 reduces to 16 / 9, which matches DEFAULT_ASPECT_RATIO.
    /// </summary>
    public const float DEFAULT_RESOLUTION_X = 1600;
    public const float DEFAULT_RESOLUTION_Y = 900;
    public const float DEFAULT_ASPECT_RATIO = 16f / 9f;

    public const string TWITTER_PROFILE_URL = "https://twitter.com/DealersLife";
    public const string STEAM_DEVELOPER_PAGE_URL = "https://store.steampowered.com/developer/DrabelorEntertainment";
    public const string FACEBOOK_PAGE_URL = "https://www.facebook.com/DealersLife/";
    public const string DRABELOR_WEBSITE_URL = "https://studio.example";
    public const string ROADMAP_URL = "https://trello.com/b/nAAmRDHM";
    public const string PRIVACY_URL = "https://studio.example/privacy-policy";

    public const string TEST_NICK_ONE = "IDDQD";
    public const string TEST_NICK_TWO = "IDKFA";
    /// <summary>
    /// The array is built from the two constants when the class initializes. The field is not
    /// readonly, so both its elements and the reference can be replaced at runtime.
    /// </summary>
    public static string[] TEST_NICK_LIST = { TEST_NICK_ONE, TEST_NICK_TWO };

}
