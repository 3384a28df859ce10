/*
 * Opens the game's SQLite database and serves lookups and random picks from it. In the editor with
 * generation requested, the constructor rebuilds the database from a template plus CSV data and
 * copies the result into StreamingAssets. Otherwise it compares an MD5 of the local persistent
 * copy with the StreamingAssets copy, and overwrites the local one when it is missing or differs.
 * Both paths end by opening _connection and caching shops, encounters and name pools in memory.
 * Cached data is served as list copies, while items, contexts, personalities, articles and direct
 * events are queried live and so need the connection to stay open.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using SQLite4Unity3d;
using UnityEngine;
using BitConverter = System.BitConverter;
using Random = UnityEngine.Random;

public class DataService
{
    // NOTE for unity, the database to use must be copied from 'Assets/Editor Default Resources/db/template.db' to 'Assets/Editor Default Resources/db/dealersLife.db'
    public static string INTERNAL_DB_FILES_PATH = "Assets/Editor Default Resources/db";
    /// <summary>
    /// Source of the editor-only rebuild: it is copied over the persistent database before the CSV
    /// data is loaded into it.
    /// </summary>
    private static string TEMPLATE_DB_FILENAME_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "template.db");

    // NOTE When the internal DB changes, you must push it on the git, otherwise the any copy will use the bad data
    // INTERNAL_DB_PATH must always be the path where Unity copies the DB in the internal storage
    private static string INTERNAL_DB_PATH = Path.Combine(Application.streamingAssetsPath, "dealersLife.db");
    // DB_FILENAME is where the file is stored/copied
    private const string DB_FILENAME = "dealersLife.db";

    // Holiday item ids
    private static List<int> XMAS_ITEM_ID_LIST = new List<int>() { 313, 314 }; // Le Hobbit (Mythic), Le Seigneur des Anneaux (Legend)
    private static List<int> EASTER_ITEM_ID_LIST = new List<int>() { 346, 347, 348 }; // Las Las Vegas Parano (Signature), Insoutenable Légèreté de l'Être (Relic), Fight Club (Mythic)
    private static List<int> SUMMER_ITEM_ID_LIST = new List<int>() { 379, 380, 381 }; // Breakfast at Tiffany's (Signature), Astérix (Relic), La Guerre des Mondes (Mythic)
    private static List<int> HALLOWEEN_ITEM_ID_LIST = new List<int>() { 382, 383, 384 }; // Shining (Signature), Pas Si Mystérieux (Relic), Dracula (Mythic)

    /// <summary>
    /// Filled once by LoadAllBaseShop during construction; GetAllBaseShop and FindBaseShop read
    /// only this cache, never the database.
    /// </summary>
    private List<BaseShop> allBaseShopList;
    /// <summary>
    /// Each cached encounter already carries its conditions, dialogues and ordered choices, because
    /// LoadAllEncounter attaches them while loading.
    /// </summary>
    private List<Encounter> allEncounterList;

    /// <summary>
    /// The three name pools are separate lists, so a generated first name and surname usually come
    /// from different rows.
    /// </summary>
    private List<string> allGeneralityMaleNamesList;
    private List<string> allGeneralityFemaleNamesList;
    private List<string> allGeneralitySurnamesList;

    private SQLiteConnection _connection;

    /// <summary>
    /// generateDatabase only takes effect inside the editor; in a player build the hash-and-copy
    /// branch always runs, whatever is passed.
    /// </summary>
    public DataService(bool generateDatabase)
    {
        if (Application.isEditor && generateDatabase)
        {
            Debug.Log("Database generation started...");

            // Deleting first means the template copy below starts from a fresh file rather than
            // from an earlier generated database.
            if (SaveService.PersistentFileExists(DB_FILENAME))
            {
                this.DeleteDatabase();
            }

            File.Copy(TEMPLATE_DB_FILENAME_PATH,
                Path.Combine(SaveService.persistentDataPath, DataService.DB_FILENAME), true);
            Debug.Log("Template database copied!");

            this.ConnectToDb();

            try
            {
                // If CSV loading throws, the constructor returns right after logging, so the
                // in-memory caches stay unset and nothing is copied to StreamingAssets.
                CSVLoader.loadAllCSVOnDatabase(_connection);
                Debug.Log("All CSV loaded on database!");
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return;
            }

            // Caches are loaded before the copy-back so that a failure in loading shows up before
            // the StreamingAssets file is overwritten.
            LoadShopsEncountersGeneralityInMemory();

            // Overwrites the StreamingAssets database with the freshly generated one; later
            // runtime starts hash against this file.
            File.Copy(Path.Combine(SaveService.persistentDataPath, DataService.DB_FILENAME),
                DataService.INTERNAL_DB_PATH, true);
            Debug.Log("Generated database copied to /StreamingAssets to include it on GIT!");

            Debug.Log("Database generation completed!");
        }
        else
        {
            // try loading data
            // If there is no exisiting data, copy new DB from StreamingAssets (get newer updated DB)
            // If this is Android platform:
            // load StreamingAssets DB
            // Get StreamingAssets DB Hash
            // Get Local DB Hash
            // Compare, If different, copy StreamingAssets DB to local
            // LoadShops into Memory

            // If this is any other platform
            // load StreamingAssets DB
            // Check StreamingAssets DB Hash
            // Copy of StreamingAssets DB to Local
            // LoadShops into Memory

            string localDBHash = null;
            // copyNeeded starts true only when no local database exists; otherwise it becomes true
            // only when the two MD5 hashes differ.
            bool copyNeeded = false;
            if (SaveService.PersistentFileExists(DB_FILENAME))
            {
                Debug.Log("Existing db at path " + SaveService.GetPersistentFilePath(DB_FILENAME));
                // Hash of the local persistent database, as 32 lowercase hex characters. It stays
                // null when there is no local file, which skips the comparison below.
                localDBHash = this.LoadExistingDbHash();
            }
            else
            {
                // There is no database, we gonna copy the one from internal storaege
                copyNeeded = true;
                Debug.Log("No existing db, must be updated!");
            }

            // On Android, the DB path is in jarfile, isn't accessible via System.Io.File without WWW class
            if (Utils.IsAndroidPlatform())
            {
                // WWW reads the StreamingAssets file from inside the package, where File APIs
                // cannot reach it.
                using (WWW reader = new WWW(INTERNAL_DB_PATH))
                {
                    // Spins until the read finishes, blocking the calling thread, because the
                    // bytes are needed right away.
                    while (!reader.isDone)
                    {
                    }

                    if (reader.error != null)
                    {
                        Debug.LogError("Error while reading internal db: " + reader.error);
                        AnalyticsService.ReportError("INIT_DB1", reader.error);
                        // Returning here skips ConnectToDb and the cache load, so _connection and
                        // the cached lists are left unset.
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(localDBHash))
                        {
                            // Compute the hash of the upgraded db
                            string definitelyUpdatedDBHash = null;

                            using (MD5 md5 = MD5.Create())
                            {
                                // Uses the same hex format as LoadExistingDbHash so the two
                                // strings compare directly: bytes AB 01 give "AB-01" from
                                // BitConverter, then "ab01".
                                definitelyUpdatedDBHash = BitConverter.ToString(md5.ComputeHash(reader.bytes))
                                    .Replace("-", "").ToLower();
                                Debug.Log("Internal db hash " + definitelyUpdatedDBHash);
                            }

                            // We only compare if its the same, if not, we copy the actual updated db from the internal storage
                            if (!localDBHash.Equals(definitelyUpdatedDBHash))
                            {
                                copyNeeded = true;
                            }
                        }

                        // True either because no local file existed or because the hashes
                        // differed; equal hashes leave the local database untouched.
                        if (copyNeeded)
                        {
                            // WWW must store as binary
                            if (!SaveService.SaveData(DB_FILENAME, reader.bytes))
                            {
                                Debug.LogError("Internal database was not copied");
                                AnalyticsService.ReportError("INIT_DB2", "Internal database was not copied");
                                return;
                            }
                            else if (SaveService.PersistentFileExists(DB_FILENAME))
                            {
                                Debug.Log("Internal db copied to " + SaveService.GetPersistentFilePath(DB_FILENAME));
                            }
                        }
                    }
                }
            }
            else
            {
                // The StreamingAssets file is only opened for hashing when a local hash exists;
                // with no local file the copy is needed anyway.
                if (!string.IsNullOrEmpty(localDBHash))
                {
                    using (FileStream fileStream = File.OpenRead(INTERNAL_DB_PATH))
                    {
                        // Compute the hash of the upgraded db
                        string definitelyUpdatedDBHash = null;

                        using (MD5 md5 = MD5.Create())
                        {
                            // Hashes the stream directly instead of reading the whole file into
                            // memory, and uses the same lowercase, dash-free hex form as the local
                            // hash.
                            definitelyUpdatedDBHash =
                                BitConverter.ToString(md5.ComputeHash(fileStream)).Replace("-", "").ToLower();
                            Debug.Log("Internal db hash " + definitelyUpdatedDBHash);
                        }

                        // We only compare if its the same, if not, we copy the actual updated db from the internal storage
                        if (!localDBHash.Equals(definitelyUpdatedDBHash))
                        {
                            copyNeeded = true;
                        }
                    }
                }

                if (copyNeeded)
                {
                    // The third argument true lets the copy overwrite an outdated local database.
                    File.Copy(DataService.INTERNAL_DB_PATH,
                        Path.Combine(SaveService.persistentDataPath, DataService.DB_FILENAME), true);

                    if (SaveService.PersistentFileExists(DB_FILENAME))
                    {
                        Debug.Log("Internal db copied to " + SaveService.GetPersistentFilePath(DB_FILENAME));
                    }
                }
            }

            // Runs after any copy, so the connection always opens the up-to-date persistent file.
            this.ConnectToDb();
            LoadShopsEncountersGeneralityInMemory();
        }
    }

    // Connect and create (if no exists) DB
    private void ConnectToDb()
    {
        // Always the persistent copy, never the StreamingAssets file, so writes go to the local
        // database.
        string dbPath = SaveService.GetPersistentFilePath(DB_FILENAME);

        try
        {
            // The Create flag lets SQLite make an empty file if none exists at dbPath. On an
            // exception, _connection keeps its previous value and the error is logged and
            // reported.
            _connection = new SQLiteConnection(dbPath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
            Debug.Log("Database connected, Final PATH: " + dbPath);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            AnalyticsService.ReportError("CONN_DB", e.Message);
        }
    }

    /// <summary>
    /// Needs an open _connection; fills the three caches that the Get/Find methods for shops,
    /// encounters and names read.
    /// </summary>
    private void LoadShopsEncountersGeneralityInMemory()
    {
        this.LoadAllBaseShop();
        this.LoadAllEncounter();
        this.LoadAllGenerality();

        Debug.Log("BaseShop, Encounter and Generality loaded in memory.");
    }

    private void DeleteDatabase()
    {
        if (!SaveService.PersistentFileExists(DB_FILENAME))
        {
            Debug.Log("Database already missing.");
            return;
        }

        // The existence check afterwards confirms the delete before logging success.
        File.Delete(SaveService.GetPersistentFilePath(DB_FILENAME));

        if (!SaveService.PersistentFileExists(DB_FILENAME))
        {
            Debug.Log("Database deleted.");
        }
    }

    // For handling local DB versioning / updates
    private string LoadExistingDbHash()
    {
        if (!SaveService.PersistentFileExists(DB_FILENAME))
        {
            Debug.LogWarning("No local database for computing hash");
            return null;
        }

        using (MD5 md5 = MD5.Create())
        {
            using (FileStream stream = File.OpenRead(SaveService.GetPersistentFilePath(DB_FILENAME)))
            {
                string dbHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                Debug.Log("Local db hash " + dbHash);
                return dbHash;
            }
        }
    }

    public void CloseConnection()
    {
        // Cached shops, encounters and names remain usable after closing; the live-query methods
        // need a new connection.
        _connection.Close();
    }

    /// <summary>
    /// Each row feeds its Name into the male or female pool and always adds its Surname to one
    /// shared pool. For example, rows (A, Male, X) and (B, Female, Y) give male [A], female [B] and
    /// surnames [X, Y]. Any Sex value other than Male lands in the female pool.
    /// </summary>
    private void LoadAllGenerality()
    {
        var allRows = _connection.Table<Generality>().ToList();

        this.allGeneralityMaleNamesList = new List<string>();
        this.allGeneralityFemaleNamesList = new List<string>();
        this.allGeneralitySurnamesList = new List<string>();

        foreach (var row in allRows)
        {
            if (row.Sex == Sex.Male)
            {
                this.allGeneralityMaleNamesList.Add(row.Name);
            }
            else
            {
                this.allGeneralityFemaleNamesList.Add(row.Name);
            }

            this.allGeneralitySurnamesList.Add(row.Surname);
        }
    }

    /// <summary>
    /// A non-null fixedSex wins; otherwise a coin toss picks Male or Female. Name and surname are
    /// drawn independently from the cached pools.
    /// </summary>
    public Generality FindRandomGenerality(Sex? fixedSex = null)
    {
        Generality g = new Generality();

        Sex? sex = null;
        if (fixedSex != null)
        {
            sex = fixedSex;
        }
        else
        {
            sex = Utils.coinToss() ? Sex.Male : Sex.Female;
        }

        g.Name = this.FindRandomGeneralityNameBySex((Sex)sex);

        g.Sex = (Sex)sex;

        g.Surname = this.FindRandomGeneralitySurname();

        return g;
    }

    /// <summary>
    /// Any value other than Male reads the female pool, matching how LoadAllGenerality split the
    /// rows.
    /// </summary>
    private string FindRandomGeneralityNameBySex(Sex sex)
    {
        if (sex == Sex.Male)
        {
            return this.allGeneralityMaleNamesList.ToList()
                .ElementAt(Utils.getRandomIndexForList(this.allGeneralityMaleNamesList.Count));
        }

        return this.allGeneralityFemaleNamesList.ToList()
            .ElementAt(Utils.getRandomIndexForList(this.allGeneralityFemaleNamesList.Count));
    }

    private string FindRandomGeneralitySurname()
    {
        return this.allGeneralitySurnamesList.ToList()
            .ElementAt(Utils.getRandomIndexForList(this.allGeneralitySurnamesList.Count));
    }

    public List<BaseItem> FindAllBaseItem()
    {
        return _connection.Table<BaseItem>().ToList();
    }

    public BaseItem FindBaseItem(int id)
    {
        return _connection.Table<BaseItem>().Where(x => x.Id == id).First();
    }

    /// <summary>
    /// Draws one item of the given rarity, after dropping the ids of every holiday whose flag is
    /// false. With all four flags false, all eleven listed holiday ids are removed; with all true,
    /// nothing is removed and the RemoveAll is skipped.
    /// </summary>
    public BaseItem FindRandomBaseItemOfRarity(Rarity rarity, bool isHolidayXmas, bool isHolidayEaster,
        bool isHolidaySummer, bool isHolidayHalloween)
    {
        var result = this.FindAllBaseItemByRarity(rarity);

        if (result == null || result.Count == 0)
        {
            Debug.LogError("FindAllBaseItemByRarity found 0 rows for rarity " + rarity);
            return null;
        }

        var holidayItemsToBeRemoved = new List<int>();

        if (!isHolidayXmas)
        {
            holidayItemsToBeRemoved.AddRange(XMAS_ITEM_ID_LIST);
        }
        if (!isHolidayEaster)
        {
            holidayItemsToBeRemoved.AddRange(EASTER_ITEM_ID_LIST);
        }
        if (!isHolidaySummer)
        {
            holidayItemsToBeRemoved.AddRange(SUMMER_ITEM_ID_LIST);
        }
        if (!isHolidayHalloween)
        {
            holidayItemsToBeRemoved.AddRange(HALLOWEEN_ITEM_ID_LIST);
        }

        if (holidayItemsToBeRemoved.Count != 0)
        {
            // Removal acts on the freshly queried list, so the static holiday id lists are never
            // changed.
            result.RemoveAll(x => holidayItemsToBeRemoved.Contains(x.Id));
        }

        return result.ElementAt(Utils.getRandomIndexForList(result.Count));
    }

    public List<BaseItem> FindAllBaseItemByRarity(Rarity rarity)
    {
        return _connection.Table<BaseItem>().Where(x => x.Rarity.Equals(rarity)).ToList();
    }

    public List<ItemContext> GetAllItemContext()
    {
        return _connection.Table<ItemContext>().ToList();
    }

    public List<ItemPersonality> GetAllItemPersonality()
    {
        return _connection.Table<ItemPersonality>().ToList();
    }

    public ItemContext FindItemContext(int id)
    {
        return _connection.Table<ItemContext>().Where(x => x.Id == id).First();
    }

    public ItemPersonality FindItemPersonality(int id)
    {
        return _connection.Table<ItemPersonality>().Where(x => x.Id == id).First();
    }

    public List<ItemContext> FindAllItemContextByRarity(Rarity rarity)
    {
        return _connection.Table<ItemContext>().Where(x => x.Rarity.Equals(rarity)).ToList();
    }

    /// <summary>
    /// Keeps contexts whose [YearMin, YearMax] span overlaps the requested span. For example, a
    /// context 1950–1970 matches a query for 1965–1980 (1950 ≤ 1980 and 1970 ≥ 1965), but not one
    /// for 1971–1980, because 1970 &lt; 1971.
    /// </summary>
    public List<ItemContext> FindAllItemContextByRarityForYearRange(Rarity rarity, int yearMin, int yearMax)
    {
        return _connection.Table<ItemContext>()
            .Where(x => x.Rarity.Equals(rarity) && x.YearMin <= yearMax && x.YearMax >= yearMin).ToList();
    }

    /// <summary>
    /// Returns null when no context of that rarity overlaps the years; otherwise picks uniformly
    /// through Utils.getRandomIndexForList.
    /// </summary>
    public ItemContext FindRandomContextOfRarity(Rarity rarity, int yearMin, int yearMax)
    {
        var result = this.FindAllItemContextByRarityForYearRange(rarity, yearMin, yearMax);

        if (result == null || result.Count == 0)
        {
            return null;
        }

        return result.ElementAt(Utils.getRandomIndexForList(result.Count));
    }

    public List<ItemPersonality> FindAllItemPersonalityByRarity(Rarity rarity)
    {
        return _connection.Table<ItemPersonality>().Where(x => x.Rarity.Equals(rarity)).ToList();
    }

    /// <summary>
    /// Only the lower bound is checked: a personality qualifies when its YearMax is at least
    /// yearMin, whatever its YearMin.
    /// </summary>
    public List<ItemPersonality> FindAllItemPersonalityByRarityForYearMin(Rarity rarity, int yearMin)
    {
        return _connection.Table<ItemPersonality>()
            .Where(x => x.Rarity.Equals(rarity) && x.YearMax >= yearMin).ToList();
    }

    public ItemPersonality FindRandomPersonalityOfRarity(Rarity rarity, int yearMin)
    {
        var result = this.FindAllItemPersonalityByRarityForYearMin(rarity, yearMin);

        if (result == null || result.Count == 0)
        {
            return null;
        }

        return result.ElementAt(Utils.getRandomIndexForList(result.Count));
    }

    private void LoadAllBaseShop()
    {
        this.allBaseShopList = _connection.Table<BaseShop>().ToList();
    }

    public List<BaseShop> GetAllBaseShop()
    {
        // Returns a new list so that callers can reorder or remove entries without touching the
        // cache; the BaseShop objects themselves are shared.
        return this.allBaseShopList.ToList();
    }

    /// <summary>
    /// Linear scan of the cache; returns null when no shop has that id.
    /// </summary>
    public BaseShop FindBaseShop(int id)
    {
        foreach (BaseShop bs in GetAllBaseShop())
        {
            if (bs != null && bs.Id == id)
            {
                return bs;
            }
        }

        return null;
    }

    public Article FindArticle(int id)
    {
        return _connection.Table<Article>().Where(x => x.Id == id).First();
    }

    public int CountAllArticle()
    {
        return _connection.Table<Article>().Count();
    }

    /// <summary>
    /// The random value is used as an Article id rather than as a list position. This relies on the
    /// relation between ids and the row count that Utils.getRandomIndexForTable assumes.
    /// </summary>
    public Article FindRandomArticle()
    {
        var count = this.CountAllArticle();
        int randomId = Utils.getRandomIndexForTable(count);

        return this.FindArticle(randomId);
    }

    public List<DirectEvent> FindAllDirectEvent()
    {
        return _connection.Table<DirectEvent>().ToList();
    }

    public DirectEvent FindDirectEvent(int id)
    {
        return _connection.Table<DirectEvent>().Where(x => x.Id == id).First();
    }

    /// <summary>
    /// Filters on sign, window and condition membership in SQL, then picks one row using each
    /// event's Frequency as its weight.
    /// </summary>
    public DirectEvent FindRandomDirectEvent(List<EventCondition> eventConditions, bool isPositive, bool inWindow)
    {
        var result = _connection.Table<DirectEvent>().Where(
            x => x.Positive == isPositive && x.InWindow == inWindow && eventConditions.Contains(x.Condition)).ToList();

        if (result == null || result.Count == 0)
        {
            Debug.Log("No direct event with this conditions: positive=" + isPositive + ", window=" + inWindow +
                      ", conditions=" + Utils.ArrayToString(eventConditions.Cast<object>().ToArray()));
            return null;
        }

        // Weights are added in result order, so the index returned by
        // RandomChoiceFollowingDistribution maps straight back to the matching row.
        List<float> directEventWeightList = new List<float>();
        foreach (DirectEvent directEvent in result)
        {
            directEventWeightList.Add(directEvent.Frequency);
        }

        int randomIndex = RandomFromDistribution.RandomChoiceFollowingDistribution(directEventWeightList);

        return result.ElementAt(randomIndex);
    }

    /// <summary>
    /// Builds the full encounter graph up front: for each encounter, one query for conditions, one
    /// for dialogues, and one per dialogue for its choices.
    /// </summary>
    private void LoadAllEncounter()
    {
        this.allEncounterList = _connection.Table<Encounter>().ToList();

        foreach (Encounter encounter in this.allEncounterList)
        {

            List<EncounterCondition> encounterConditionList =
                _connection.Table<EncounterCondition>().Where(x => x.EncounterId == encounter.Id)
                    .ToList();

            foreach (var encounterCondition in encounterConditionList)
            {
                // Each condition row becomes a Key/Value entry on its encounter.
                encounter.ConditionMap.Add(encounterCondition.Key, encounterCondition.Value);
            }

            var dialogueList = _connection.Table<Dialogue>().Where(x => x.EncounterId == encounter.Id).ToList();

            foreach (Dialogue dialogue in dialogueList)
            {
                // Choices are sorted by ButtonOrder so that ChoiceList keeps the display order.
                var buttonList = _connection.Table<DialogueChoice>().Where(x => x.DialogueId == dialogue.Id)
                    .OrderBy(x => x.ButtonOrder).ToList();

                dialogue.ChoiceList.AddRange(buttonList);

                // Dialogues are keyed by their own Id, so an encounter's dialogues can be looked
                // up directly by id.
                encounter.DialogueMap.Add(dialogue.Id, dialogue);
            }
        }
    }

    public List<Encounter> FindAllEncounter()
    {
        return this.allEncounterList.ToList();
    }

    /// <summary>
    /// Scans a copy of the cache and returns the first encounter with a matching id, or null when
    /// there is none.
    /// </summary>
    public Encounter FindEncounter(int id)
    {
        foreach (Encounter e in FindAllEncounter())
        {
            if (e != null && e.Id == id)
            {
                return e;
            }
        }

        return null;
    }
}
