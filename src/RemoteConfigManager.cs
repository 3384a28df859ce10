// Stands in for the remote-config service the game read its switches from (holidays, sale, newest
// build): here the values come from a local settings file, remote_config.json under
// Application.persistentDataPath, read with JsonUtility once when the manager wakes. Without the
// file, or for any value it does not set, everything is off.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Persistent singleton with the remote switches: holiday content, premium sale, update available.
/// </summary>
public class RemoteConfigManager : MonoBehaviour
{
    public const string REMOTE_CONFIG_FILENAME = "remote_config.json";

    /// <summary>
    /// The settings file's content.
    /// </summary>
    [Serializable]
    private class RemoteConfigValues
    {
        public bool holidayXmas = false;
        public bool holidayEaster = false;
        public bool holidaySummer = false;
        public bool holidayHalloween = false;
        public bool premiumOnSale = false;
        /// <summary>
        /// The newest build published for this platform; 0 = none known.
        /// </summary>
        public int latestBuildNumber = 0;
    }

    private static RemoteConfigManager instance;

    private RemoteConfigValues values = new RemoteConfigValues();

    public static RemoteConfigManager Instance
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

        FetchValues();
    }

    private void FetchValues()
    {
        string path = Path.Combine(Application.persistentDataPath, REMOTE_CONFIG_FILENAME);
        if (!File.Exists(path))
        {
            Debug.Log("No remote config at " + path + ", every switch is off");
            return;
        }
        try
        {
            RemoteConfigValues read = JsonUtility.FromJson<RemoteConfigValues>(File.ReadAllText(path));
            if (read != null)
            {
                values = read;
            }
            Debug.Log("Remote config read from " + path);
        }
        catch (Exception e)
        {
            // A broken file leaves every switch off, as an unreachable service would.
            Debug.LogError("Remote config not readable (" + path + "): " + e.Message);
        }
    }

    public bool IsHolidayXmas
    {
        get { return values.holidayXmas; }
    }

    public bool IsHolidayEaster
    {
        get { return values.holidayEaster; }
    }

    public bool IsHolidaySummer
    {
        get { return values.holidaySummer; }
    }

    public bool IsHolidayHalloween
    {
        get { return values.holidayHalloween; }
    }

    public bool IsPremiumOnSale
    {
        get { return values.premiumOnSale; }
    }

    /// <summary>
    /// A build newer than the one running has been published for this platform.
    /// </summary>
    public bool IsUpdateAvailable
    {
        get { return values.latestBuildNumber > GlobalConstants.BuildNumberPerCurrentPlatform; }
    }
}
