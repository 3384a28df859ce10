/*
 * Persistent singleton that sets the default thread cultures to en-US and owns the single
 * DataService. The service is created in Awake and its connection is closed when this object is
 * destroyed.
 */
using System.Globalization;
using UnityEngine;

public class DatabaseManager : MonoBehaviour {

    private static DatabaseManager instance;
    private DataService dataservice;

    public bool generateDatabase;

    private void Awake() {
        //GUARD Check
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
            DontDestroyOnLoad(this.gameObject);
        }
        instance = this;

        // Makes threads without their own culture format and parse numbers by en-US rules,
        // whatever the device locale.
        CultureInfo culture = new CultureInfo("en-US");
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;

        // The flag is passed before it is reset, so GetIsGenerateDatabase returns false after
        // Awake.
        dataservice = new DataService(generateDatabase);
        if (generateDatabase) {
            //Sets to false because data once generated can't be generated anymore (see DataService)
            generateDatabase = false;
        }
    }

    void OnDestroy() {
        if (dataservice != null) {
            dataservice.CloseConnection();
            Debug.Log("Database connection was closed");
        }
    }

    public DataService GetDataService() {
        return dataservice;
    }

    public bool GetIsGenerateDatabase() {
        return generateDatabase;
    }

    public static DatabaseManager Instance {
        get {
            return instance;
        }
    }
}
