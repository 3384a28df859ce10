/*
 * Persists the game state and related files under the application's persistent data folder. To
 * save, it serializes the Game to JSON, XORs each character through EncryptDecrypt and writes the
 * result through SaveTextFile, then optionally copies it over a backup. To load, it reads the
 * file, applies the same XOR to get the JSON back and parses it. File lookups go through
 * persistentDataPaths, a cached list of candidate folders. GetPersistentFilePath only returns
 * paths of files that already exist, so new files are written by the index-based overloads, which
 * try each folder in turn. Most failures are logged, reported to AnalyticsService and end in false
 * or null, while cloud import, plain-text export and deletion rethrow as UnityException.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SaveService {

    private const string SAVEGAME_FILENAME = "savegame.dat";
    private const string BACKUP_SAVEGAME_FILENAME = "savegame.bak";
    private const string SAVEGAME_PLAIN_TEXT_FILENAME = "savegameTEXT.txt";
    private const string SCREENSHOT_FILENAME = "screenshot.png";

    /// <summary>
    /// Cached result of persistentDataPaths; null until that getter first runs, then never rebuilt.
    /// </summary>
    private static string[] _persistentDataPaths;

    #region Game save

    /// <summary>
    /// Returns true only when the XOR-encoded JSON was written; any exception, including a
    /// NullReferenceException from a null game, ends in false. With updateBackup, the backup is
    /// refreshed only after a successful write, so a failed save leaves the old backup untouched.
    /// </summary>
    public static bool SaveGame(Game game, bool updateBackup) {
        try {
            bool result = SaveTextFile(SAVEGAME_FILENAME, EncryptDecrypt(game.ToJson()));
            if (result) {
                Debug.Log("Game saved: " + GetPersistentFilePath(SAVEGAME_FILENAME));

                if (updateBackup)
                    CreateBackupSaveGame();

                return true;
            }
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVE", e.Message);
        }

        Debug.LogError("Game NOT saved!");
        return false;
    }

    /// <summary>
    /// Copies the current save file over the backup. File.Copy needs both paths from
    /// GetPersistentFilePath, which yields null for files that do not exist yet, so a placeholder
    /// backup containing "-" is written first (SaveTextFile refuses empty text). Failures here are
    /// logged and reported but never reach SaveGame, whose result stays true.
    /// </summary>
    private static void CreateBackupSaveGame() {
        try {
            if (!BackupSavegameExists()) {
                SaveTextFile(BACKUP_SAVEGAME_FILENAME, "-");
                Debug.Log("Empty backup game created...");
            }

            File.Copy(GetPersistentFilePath(SAVEGAME_FILENAME),
                GetPersistentFilePath(BACKUP_SAVEGAME_FILENAME), true);
            Debug.Log("Backup game saved: " + GetPersistentFilePath(BACKUP_SAVEGAME_FILENAME));
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("CREATE_BACKUP", e.Message);
        }
    }

    /// <summary>
    /// Decodes the cloud bytes with the platform default encoding and hands the text to the string
    /// overload; null or empty input returns null without touching the disk.
    /// </summary>
    public static Game SaveFromCloud(byte[] cloudData) {
        if (cloudData == null || cloudData.Length == 0) {
            Debug.LogError("Bytes empty, SaveFromCloud should have not been called!");
            return null;
        }

        return SaveFromCloud(Encoding.Default.GetString(cloudData));
    }

    /// <summary>
    /// Expects plain JSON, not the XOR-encoded file content. The parsed game is written locally
    /// without refreshing the backup and is returned even if that local write failed. An exception
    /// while parsing is reported and rethrown as UnityException, so callers must handle exceptions
    /// here, unlike with LoadGame.
    /// </summary>
    public static Game SaveFromCloud(string serializedJson) {
        if (string.IsNullOrEmpty(serializedJson)) {
            Debug.LogError("JSON empty, SaveFromCloud should have not been called!");
            return null;
        }

        try {
            var cloudGame = JsonUtility.FromJson<Game>(serializedJson);

            Debug.Log("Game saved by loading from cloud!");
            bool result = SaveGame(cloudGame, false);

            if (!result) {
                Debug.LogError("Game NOT saved locally from cloud!");
                AnalyticsService.ReportError("LOAD_C_S", "Game NOT saved locally from cloud!");
            }

            return cloudGame;
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("LOAD_C", e.Message);
            throw new UnityException("Save from cloud error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns null in three cases: no save file, empty decoded text, or any exception while
    /// reading or parsing. Callers cannot tell these cases apart from the return value.
    /// </summary>
    public static Game LoadGame() {
        if (!SavegameExists()) {
            Debug.LogError("Savegame not present, Load should have not been called!");
            return null;
        }

        try {
            string result = ReadSaveGame();

            if (string.IsNullOrEmpty(result)) {
                Debug.LogError("LoadGame serializedData is null!");
                return null;
            }

            Game deserializedGame = JsonUtility.FromJson<Game>(result);
            Debug.Log("Game loaded!");
            return deserializedGame;
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("LOAD", e.Message);
            return null;
        }
    }

    /// <summary>
    /// Restores the backup by overwriting the main save file with it, then loads through LoadGame,
    /// so the result follows the same null rules. A failed copy returns null before any load is
    /// attempted.
    /// </summary>
    public static Game CopyBackupAndLoadGame() {
        try {
            if (!BackupSavegameExists()) {
                Debug.LogError("Trying to copy backup and load game but backup is empty");
                return null;
            }

            File.Copy(GetPersistentFilePath(BACKUP_SAVEGAME_FILENAME),
                GetPersistentFilePath(SAVEGAME_FILENAME), true);
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("COPY_BACKUP", e.Message);
            return null;
        }

        return LoadGame();
    }

    /// <summary>
    /// Reads the whole file and XORs it back to JSON. Returns null on a read error, and also when
    /// the file is empty, since EncryptDecrypt maps empty text to null.
    /// </summary>
    private static string ReadSaveGame() {
        string result;
        try {
            string rawText = File.ReadAllText(GetPersistentFilePath(SAVEGAME_FILENAME));
            result = EncryptDecrypt(rawText);
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("READ_SAVEGAME", e.Message);
            return null;
        }

        return result;
    }

    /// <summary>
    /// Writes the decoded JSON next to the save as a readable text file. If decoding yields null,
    /// SaveTextFile rejects it and only logs; exceptions are rethrown as UnityException.
    /// </summary>
    public static void ConvertSavegameInPlainText() {
        try {
            if (!SavegameExists()) {
                Debug.LogError("Savegame not present, ConvertSavegameInPlainText should have not been called!");
                return;
            }

            string serializedData = ReadSaveGame();

            bool result = SaveTextFile(SAVEGAME_PLAIN_TEXT_FILENAME, serializedData);

            if (result)
                Debug.LogWarning("Game converted in plain text: " + GetPersistentFilePath(SAVEGAME_PLAIN_TEXT_FILENAME));
        } catch (Exception e) {
            Debug.LogException(e);
            throw new UnityException("Game converted in plain text error: " + e.Message);
        }
    }

    #endregion

    #region Files info

    /// <summary>
    /// The directory is checked first, so a missing folder yields false; GetPersistentFilePath
    /// calls this for every candidate folder.
    /// </summary>
    private static bool FileExists(string path, string relativePath) {
        return Directory.Exists(path) && File.Exists(Path.Combine(path, relativePath));
    }

    /// <summary>
    /// Checks only the first candidate folder (persistentDataPath), unlike GetPersistentFilePath,
    /// which scans all of them. Directory.Exists returns false for null, so an empty folder list
    /// short-circuits to false.
    /// </summary>
    public static bool PersistentFileExists(string relativePath) {
        return Directory.Exists(persistentDataPath) &&
               File.Exists(Path.Combine(persistentDataPath, relativePath));
    }

    /// <summary>
    /// Exceptions become false, so callers treat an unreadable location as having no save.
    /// </summary>
    public static bool SavegameExists() {
        try {
            return PersistentFileExists(SAVEGAME_FILENAME);
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVEGAME_EXISTS", e.Message);
            return false;
        }
    }

    /// <summary>
    /// Same as SavegameExists but for the backup file, and reported under the same error code.
    /// </summary>
    public static bool BackupSavegameExists() {
        try {
            return PersistentFileExists(BACKUP_SAVEGAME_FILENAME);
        } catch (Exception e) {
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVEGAME_EXISTS", e.Message);
            return false;
        }
    }

    /// <summary>
    /// A missing file only logs and returns; a failed delete is rethrown as UnityException.
    /// </summary>
    public static void DeleteSavegame() {
        if (!SavegameExists()) {
            Debug.LogError("Savegame not present, Delete should have not been called!");
            return;
        }

        try {
            File.Delete(GetPersistentFilePath(SAVEGAME_FILENAME));
            Debug.Log("Savegame deleted!");
        } catch (Exception e) {
            Debug.LogException(e);
            throw new UnityException("Error while deleting savegame: " + e.Message);
        }
    }

    #endregion

    #region Save management

    /// <summary>
    /// XORs every UTF-16 character with a fixed key, so the same call both encodes and decodes:
    /// applying it twice returns the input. Null or empty input returns null, which SaveTextFile
    /// then treats as nothing to save.
    /// </summary>
    private static string EncryptDecrypt(string textToEncrypt) {
        if (string.IsNullOrEmpty(textToEncrypt))
            return null;

        const int key = 123;

        var inSb = new StringBuilder(textToEncrypt);
        var outSb = new StringBuilder(textToEncrypt.Length);
        for (int i = 0; i < textToEncrypt.Length; i++) {
            char c = inSb[i];
            c = (char) (c ^ key);
            outSb.Append(c);
        }

        return outSb.ToString();
    }
    #endregion

    #region Sane Interface Modification

    /// <summary>
    /// Probes writability by creating and then deleting a randomly named file with a one-byte
    /// buffer. A missing directory or any exception returns false.
    /// </summary>
    public static bool IsDirectoryWritable(string path) {
        try {
            if (!Directory.Exists(path))
                return false;

            string file = Path.Combine(path, Path.GetRandomFileName());
            using (FileStream fs = File.Create(file, 1)) {
            } //must auto-close this handle
            File.Delete(file);
            return true;
        } catch {
            return false;
        }
    }

    /// <summary>
    /// Builds a rooted path by putting a leading separator before the joined components. Only the
    /// last level is created. Any exception is logged and gives null, so callers get either a
    /// usable folder or null.
    /// </summary>
    private static string GetPersistentDataPath(params string[] components) {
        try {
            // path = <root>/<components joined by separator>
            // e.g. /sdcard/android/data/<package>/files/etc
            char separator = Path.DirectorySeparatorChar;
            string path = separator + string.Join(separator.ToString(), components);

            // first, check that parent directory exists/ is available/ is mounted!
            if (!Directory.GetParent(path).Exists)
                return null;

            // ensure final directory path exists
            if (!Directory.Exists(path)) {
                Debug.Log("creating directory: " + path);
                Directory.CreateDirectory(path);
            }

            // check that final directory actually got created and is writable
            if (!IsDirectoryWritable(path)) {
                Debug.LogWarning("persistent data path not writable: " + path);
                return null;
            }

            // OK!
            return path;
        } catch (Exception e) {
            Debug.LogException(e);
            return null;
        }
    }

    public static string persistentDataPathInternal {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Always null, so it adds no entry to persistentDataPaths.
    /// </summary>
    public static string persistentDataPathExternal {
        get { return null; }
    }

    /// <summary>
    /// Built once and cached in _persistentDataPaths. The order is the search and write order, with
    /// the internal folder first. The last check adds Application.persistentDataPath only when it
    /// is not already listed, so when the internal folder is present the list holds that single
    /// entry.
    /// </summary>
    public static string[] persistentDataPaths {
        get {
            if (_persistentDataPaths == null) {
                var paths = new System.Collections.Generic.List<string>();

                if (!string.IsNullOrEmpty(persistentDataPathInternal))
                    paths.Add(persistentDataPathInternal);

                if (!string.IsNullOrEmpty(persistentDataPathExternal))
                    paths.Add(persistentDataPathExternal);

                if (!string.IsNullOrEmpty(Application.persistentDataPath)
                    && !paths.Contains(Application.persistentDataPath))
                    paths.Add(Application.persistentDataPath);

                _persistentDataPaths = paths.ToArray();
            }

            return _persistentDataPaths;
        }
    }

    /// <summary>
    /// First candidate folder, or null when none is known; this is also index 0, where the
    /// index-based saves write new files first.
    /// </summary>
    public static string persistentDataPath {
        get {
            if (persistentDataPaths.Length == 0)
                return null;
            return persistentDataPaths[0];
        }
    }

    /// <summary>
    /// Returns the path in the first folder where the file already exists, or null for a null or
    /// empty name or a file found nowhere. A null result is how the save methods detect a new file.
    /// </summary>
    public static string GetPersistentFilePath(string relativePath) {
        if (string.IsNullOrEmpty(relativePath))
            return null;

        foreach (string path in persistentDataPaths) {
            if (FileExists(path, relativePath)) {
                return Path.Combine(path, relativePath);
            }
        }

        return null;
    }

    /// <summary>
    /// Refuses null or empty text. An existing file is overwritten in place. A new file, or an
    /// existing one whose write failed (it is deleted first), goes through the index-based overload
    /// starting at folder 0, so it can land in another candidate folder.
    /// </summary>
    public static bool SaveTextFile(string relativePath, string text) {
        if (string.IsNullOrEmpty(text)) {
            Debug.LogError("SaveTextFile trying to save an empty file, skipping save!");
            AnalyticsService.ReportError("SAVE_SKIP", "SaveTextFile empty file");
            return false;
        }

        string filePath = GetPersistentFilePath(relativePath);
        if (string.IsNullOrEmpty(filePath))
            return SaveTextFile(relativePath, text, 0);

        try {
            File.WriteAllText(filePath, text);
            return true;
        } catch (Exception e) {
            Debug.LogWarning("couldn't save data to: " + filePath);
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVE_TEXT1", e.Message);

            // Try to delete file to perform a brand new write if the file is corrupt
            if (File.Exists(filePath))
                File.Delete(filePath);

            return SaveTextFile(relativePath, text, 0);
        }
    }

    /// <summary>
    /// Same flow as SaveTextFile but for bytes, except that empty data is not rejected.
    /// </summary>
    public static bool SaveData(string relativePath, byte[] data) {
        string filePath = GetPersistentFilePath(relativePath);
        if (string.IsNullOrEmpty(filePath))
            return SaveData(relativePath, data, 0);

        try {
            File.WriteAllBytes(filePath, data);
            return true;
        } catch (Exception e) {
            Debug.LogWarning("couldn't save data to: " + filePath);
            Debug.LogException(e);
            AnalyticsService.ReportError("SAVE_DATA1", e.Message);

            // Try to delete file to perform a brand new write if the file is corrupt
            if (File.Exists(filePath))
                File.Delete(filePath);

            return SaveData(relativePath, data, 0);
        }
    }

    /// <summary>
    /// Tries folder pathIndex, creating the file's directory if needed; on failure it deletes any
    /// partial file and recurses with the next index. Running past the last folder reports the
    /// error and returns false, so recursion depth is bounded by the folder count.
    /// </summary>
    private static bool SaveData(string relativePath, byte[] data, int pathIndex) {
        if (pathIndex < persistentDataPaths.Length) {
            string filePath = Path.Combine(persistentDataPaths[pathIndex], relativePath);
            try {
                string directoryPath = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directoryPath)) {
                    Debug.Log("creating directory: " + directoryPath);
                    Directory.CreateDirectory(directoryPath);
                }

                File.WriteAllBytes(filePath, data);
                return true;
            } catch (Exception e) {
                Debug.LogWarning("couldn't save data to: " + filePath);
                Debug.LogException(e);
                AnalyticsService.ReportError("SAVE_DATA2", e.Message);

                if (File.Exists(filePath))
                    File.Delete(filePath);

                return SaveData(relativePath, data, pathIndex + 1);
            }
        } else {
            AnalyticsService.ReportError("SAVE_DATA3", "No persistent data path");
            Debug.LogError("couldn't save data to any persistent data path");
            return false;
        }
    }

    /// <summary>
    /// Text counterpart of the byte overload above, with the same folder-by-folder retry and the
    /// same end at false.
    /// </summary>
    private static bool SaveTextFile(string relativePath, string text, int pathIndex) {
        if (pathIndex < persistentDataPaths.Length) {
            string filePath = Path.Combine(persistentDataPaths[pathIndex], relativePath);
            try {
                string directoryPath = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directoryPath)) {
                    Debug.Log("creating directory: " + directoryPath);
                    Directory.CreateDirectory(directoryPath);
                }

                File.WriteAllText(filePath, text);
                return true;
            } catch (Exception e) {
                Debug.LogWarning("couldn't save data to: " + filePath);
                Debug.LogException(e);
                AnalyticsService.ReportError("SAVE_TEXT2", e.Message);

                // Try to delete file to perform a brand new write if the file is corrupt
                if (File.Exists(filePath))
                    File.Delete(filePath);

                return SaveTextFile(relativePath, text, pathIndex + 1);
            }
        } else {
            AnalyticsService.ReportError("SAVE_TEXT3", "No persistent data path");
            Debug.LogError("couldn't save text file to any persistent data path");
            return false;
        }
    }
    #endregion

    #region Screenshot

    /// <summary>
    /// Files are named timestamp_screenshot.png, so GetScreenshotPath must receive the same
    /// timestamp to find one.
    /// </summary>
    public static bool SaveScreenshot(Texture2D screenshot, string timestamp) {
        byte[] bytes = screenshot.EncodeToPNG();
        return SaveData(timestamp + "_" + SCREENSHOT_FILENAME, bytes);
    }

    /// <summary>
    /// Returns null until SaveScreenshot has written the file for this timestamp.
    /// </summary>
    public static string GetScreenshotPath(string timestamp) {
        return GetPersistentFilePath(timestamp + "_" + SCREENSHOT_FILENAME);
    }

    #endregion
}
