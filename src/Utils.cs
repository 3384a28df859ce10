using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Localization;

/// <summary>
/// Shared helpers: platform checks, random draws, week arithmetic, number formatting, prices,
/// sounds and store links.
/// </summary>
public static class Utils
{
    private const int DAYS_IN_WEEK = 7;
    private const string MONEY_PREFIX = "$ ";

    #region Platform
    // "OrTarget": true also in the editor when building for that platform. The build target is not
    // known outside the editor, so these read Application.platform alone; the editor counts as the
    // PC target, as its default build target is the desktop player.

    public static bool IsAndroidPlatform()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsAndroidPlatformOrTarget()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsIOSPlatformOrTarget()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsMobilePlatform()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsMobilePlatformOrTarget()
    {
        return IsAndroidPlatformOrTarget() || IsIOSPlatformOrTarget();
    }

    public static bool IsWindows64PlatformOrTarget()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
    }
    #endregion

    #region Random
    /// <summary>
    /// Heads or tails, 50% each.
    /// </summary>
    public static bool coinToss()
    {
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    /// <summary>
    /// A random index of a list of the given size: 0 to count - 1.
    /// </summary>
    public static int getRandomIndexForList(int count)
    {
        return UnityEngine.Random.Range(0, count);
    }

    /// <summary>
    /// A random id of a table of the given row count; table ids start at 1, so 1 to count.
    /// </summary>
    public static int getRandomIndexForTable(int count)
    {
        return UnityEngine.Random.Range(1, count + 1);
    }

    /// <summary>
    /// True with the given probability (0 = never, 1 = always).
    /// </summary>
    public static bool probabilityCheck(float probability)
    {
        return probabilityCheck(UnityEngine.Random.value, probability);
    }

    /// <summary>
    /// True when an already drawn value falls inside the (cumulative) probability range.
    /// </summary>
    public static bool probabilityCheck(float randomValue, float probabilityRange)
    {
        return randomValue < probabilityRange;
    }
    #endregion

    #region Weeks
    // Game days start at 1 and weeks have seven days: days 1-7 are week 1, day 8 starts week 2.

    public static int GetWeekNumber(int day)
    {
        return (day - 1) / DAYS_IN_WEEK + 1;
    }

    /// <summary>
    /// The day of the week, 1 to 7.
    /// </summary>
    public static int GetDayOfWeekNumber(int day)
    {
        return (day - 1) % DAYS_IN_WEEK + 1;
    }

    public static bool IsFirstDayOfWeek(int day)
    {
        return GetDayOfWeekNumber(day) == 1;
    }

    public static bool IsLastDayOfWeek(int day)
    {
        return GetDayOfWeekNumber(day) == DAYS_IN_WEEK;
    }

    /// <summary>
    /// The first day of the week after the one holding the given day, e.g. 10 gives 15.
    /// </summary>
    public static int GetNextFirstDayOfWeek(int day)
    {
        return GetWeekNumber(day) * DAYS_IN_WEEK + 1;
    }
    #endregion

    #region Numbers and prices
    /// <summary>
    /// The amount as money in the current language, e.g. "$ 1,250".
    /// </summary>
    public static string GetLocalizedStringForMoney(long value)
    {
        return MONEY_PREFIX + GetLocalizedStringForNumber(value);
    }

    /// <summary>
    /// The whole number with the thousands separator of the current language, e.g. 1,250 in
    /// English and 1.250 in Italian.
    /// </summary>
    public static string GetLocalizedStringForNumber(long value)
    {
        NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
        format.NumberGroupSeparator = GetGroupSeparator();
        format.NumberGroupSizes = new int[] { 3 };
        return value.ToString("#,0", format);
    }

    private static string GetGroupSeparator()
    {
        string language = LocalizationService.Instance != null ? LocalizationService.Instance.Localization.ToString() : null;
        if (language == SystemLanguage.Italian.ToString()
            || language == SystemLanguage.Spanish.ToString()
            || language == SystemLanguage.German.ToString()
            || language == SystemLanguage.Portuguese.ToString()
            || language == SystemLanguage.Turkish.ToString())
        {
            return ".";
        }
        if (language == SystemLanguage.French.ToString())
        {
            return " ";
        }
        return ",";
    }

    /// <summary>
    /// The step by which offers move at this price: larger prices move by larger steps.
    /// </summary>
    public static int GetCounterOfferIncrement(int price)
    {
        int absolutePrice = Math.Abs(price);
        if (absolutePrice < 20)
        {
            return 1;
        }
        if (absolutePrice < 200)
        {
            return 5;
        }
        if (absolutePrice < 1000)
        {
            return 10;
        }
        if (absolutePrice < 5000)
        {
            return 50;
        }
        if (absolutePrice < 20000)
        {
            return 100;
        }
        if (absolutePrice < 100000)
        {
            return 500;
        }
        if (absolutePrice < 500000)
        {
            return 1000;
        }
        if (absolutePrice < 2000000)
        {
            return 5000;
        }
        return 10000;
    }

    /// <summary>
    /// The price on a multiple of the increment (0 = the counter offer step for that price), rounded
    /// up when roundUp is set, down otherwise. E.g. 1234 with step 50 gives 1200, or 1250 up.
    /// </summary>
    public static int GetPriceRoundedByIncrement(int price, int increment = 0, bool roundUp = false)
    {
        if (increment <= 0)
        {
            increment = GetCounterOfferIncrement(price);
        }
        int remainder = price % increment;
        if (remainder == 0)
        {
            return price;
        }
        // C# keeps the sign of the dividend in %, so floor and ceiling are worked out per sign.
        int floor = remainder > 0 ? price - remainder : price - remainder - increment;
        return roundUp ? floor + increment : floor;
    }

    /// <summary>
    /// A cash amount scaled by the player's level.
    /// </summary>
    public static int GetCashByLevel(int cash, PCLevel level)
    {
        return Mathf.RoundToInt(cash * PCLevelMethods.GetCashMultiplierByLevel(level));
    }
    #endregion

    #region Game
    /// <summary>
    /// The employee with the highest level; the first one on a tie, null for an empty list.
    /// </summary>
    public static Employee GetHighestLevelEmployee(List<Employee> employeeList)
    {
        Employee best = null;
        if (employeeList == null)
        {
            return best;
        }
        foreach (Employee employee in employeeList)
        {
            if (best == null || employee.Level > best.Level)
            {
                best = employee;
            }
        }
        return best;
    }

    /// <summary>
    /// The nicknames reserved for testing (GlobalConstants.TEST_NICK_LIST), in any letter case.
    /// </summary>
    public static bool IsTestNickname(string nickname)
    {
        if (string.IsNullOrEmpty(nickname))
        {
            return false;
        }
        foreach (string testNick in GlobalConstants.TEST_NICK_LIST)
        {
            if (testNick.Equals(nickname.ToUpper()))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Text
    /// <summary>
    /// Current local time, usable in a file name: yyyyMMdd_HHmmss.
    /// </summary>
    public static string GetTimestamp()
    {
        return DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
    }

    public static string ArrayToString(object[] array)
    {
        if (array == null)
        {
            return "null";
        }
        StringBuilder sb = new StringBuilder("[");
        for (int i = 0; i < array.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(", ");
            }
            sb.Append(array[i]);
        }
        return sb.Append("]").ToString();
    }

    public static string DictionaryToString<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
    {
        if (dictionary == null)
        {
            return "null";
        }
        StringBuilder sb = new StringBuilder("{");
        bool first = true;
        foreach (KeyValuePair<TKey, TValue> entry in dictionary)
        {
            if (!first)
            {
                sb.Append(", ");
            }
            first = false;
            sb.Append(entry.Key).Append("=").Append(entry.Value);
        }
        return sb.Append("}").ToString();
    }

    public static string BoolToString(bool value)
    {
        return value ? "true" : "false";
    }
    #endregion

    #region Sound and links
    /// <summary>
    /// Plays the source (with the clip, when given) at the effects volume of the options.
    /// </summary>
    public static void PlayEffectAudioSource(AudioSource audioSource, AudioClip clip = null)
    {
        if (clip != null)
        {
            audioSource.clip = clip;
        }
        audioSource.volume = OptionsService.EffectsVolume;
        audioSource.Play();
    }

    public static void OpenStoreURL()
    {
        OpenURL(GlobalConstants.StoreURL);
    }

    public static void OpenRateUsURL()
    {
        OpenURL(GlobalConstants.RateUsURL);
    }

    /// <summary>
    /// The medium tells the store page where in the game the link was followed.
    /// </summary>
    public static void OpenPremiumURL(string medium)
    {
        AnalyticsService.GoPremium(medium);
        OpenURL(GlobalConstants.GetPremiumStoreURLWithMedium(medium));
    }

    // The URL getters log an error and give "" on a platform without that page.
    private static void OpenURL(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
    #endregion
}
