/*
 * Reads a fixed set of CSV files from the internal database folder, turns each data row into a
 * model object, and bulk-inserts each table's list through the SQLite connection.
 * loadAllCSVOnDatabase is the public entry point and runs the eleven table loaders in a fixed
 * order. Each loader gets its rows from getCSVFileLines, which reads text through
 * ReadFileToString, and splits each row with getLineValues. Row 0 of every file is a header and is
 * skipped. The first parse exception stops the whole run: loaders that ran earlier have already
 * called InsertAll, and later loaders are not reached.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Stateless static helper: every field and method is static, and no instance members exist.
/// </summary>
public class CSVLoader
{
    /// <summary>
    /// Each path joins DataService.INTERNAL_DB_FILES_PATH with a file name when the class is first
    /// used. On Android, ReadFileToString opens the path through WWW rather than File, so the path
    /// must be one WWW can load on that platform.
    /// </summary>
    static string BASE_ITEM_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH,  "BaseItem.csv");

    static string GENERALITY_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "Generality.csv");
    
    static string ITEM_CONTEXT_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "ItemContext.csv");

    static string ITEM_PERSONALITY_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "ItemPersonality.csv");

    static string BASE_SHOP_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "BaseShop.csv");

    static string ARTICLE_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "Article.csv");

    static string DIRECT_EVENT_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "DirectEvent.csv");

    static string ENCOUNTER_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "Encounter.csv");

    static string ENCOUNTER_CONDITION_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "EncounterCondition.csv");

    static string DIALOGUE_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "Dialogue.csv");

    static string DIALOGUE_CHOICE_CSV_PATH = Path.Combine(DataService.INTERNAL_DB_FILES_PATH, "DialogueChoice.csv");

    /// <summary>
    /// Fields are split on every comma. Quoted fields that contain commas are rebuilt afterwards by
    /// getLineValues.
    /// </summary>
    static char CSV_VALUE_DELIMITER = ',';

    /// <summary>
    /// Files are split on this character before any quotes are examined, so a row cannot hold a
    /// line break, even inside a quoted field.
    /// </summary>
    static char CSV_LINE_DELIMITER = '\n';

    /// <summary>
    /// A piece that starts with this character opens a group, and the group runs until a piece that
    /// ends with it. Inside a piece, doubled pairs are collapsed to one.
    /// </summary>
    static char VALUE_GROUPING_CHAR = '"';

    /// <summary>
    /// Sprite name substituted when a BaseItem row leaves column 6 empty.
    /// </summary>
    static string DEFAULT_SPRITENAME = "DummyBox2";

    /// <summary>
    /// Stored as YearMax for BaseItem, ItemContext and ItemPersonality rows whose year-max column
    /// is empty, so those rows get a number instead of failing int.Parse.
    /// </summary>
    public const int MAX_YEAR_USE_CURRENT_YEAR = 3000;
 
    /// <summary>
    /// Columns read: 0 id, 2 integer price, 3 rarity label, 4 first year, 5 optional last year, 6
    /// sprite name. Column 1 is read by no one. A row that yields fewer than seven values throws
    /// IndexOutOfRangeException when column 6 is indexed.
    /// </summary>
    private static void initializeBaseItem(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _BaseItemCSVLines = getCSVFileLines(BASE_ITEM_CSV_PATH);
        List<BaseItem> _baseItemList = new List<BaseItem>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _BaseItemCSVLines.Length; i++)
        {
            // Quoted fields are already rejoined here, so the column indexes below count logical
            // fields, not raw commas.
            string[] _itemVariables = getLineValues(_BaseItemCSVLines[i]);
            BaseItem _item = new BaseItem();

            // int.Parse throws on an empty or non-numeric value, which stops this and every later
            // table from loading.
            _item.Id = int.Parse(_itemVariables[0]);
            // item has no name here
            _item.Price = int.Parse(_itemVariables[2]);
            // The rarity label is turned into an enum by RarityMethods. What an unknown label
            // yields depends on that method.
            _item.Rarity = RarityMethods.getRarity(_itemVariables[3]);
            _item.YearMin = int.Parse(_itemVariables[4]);
            String _YearMaxStringValue = _itemVariables[5];
            // Example: an empty column 5 gives YearMax 3000, and "1995" gives 1995.
            if (String.IsNullOrEmpty(_YearMaxStringValue))
            {
                _item.YearMax = MAX_YEAR_USE_CURRENT_YEAR;
            }
            else
            {
                _item.YearMax = int.Parse(_YearMaxStringValue);
            }
            String _spriteName = _itemVariables[6];
            // if no sprite name, put placeholder (shouldn't happen)
            if (String.IsNullOrEmpty(_spriteName))
            {
                // The placeholder keeps the row insertable, and the error log names the row id so
                // the missing sprite can be found.
                _spriteName = DEFAULT_SPRITENAME;
                Debug.LogError("Item with id " + _item.Id + " has no spritename!");
            }
            _item.SpriteName = _spriteName;
            _baseItemList.Add(_item);
        }
        // One InsertAll call per table. The logged count can be compared with the number of data
        // rows in the CSV.
        int _items = _connection.InsertAll(_baseItemList);
        Debug.Log("BaseItem initialization finished, " + _items + " added!");
    }

    /// <summary>
    /// Columns read: 0 id, 1 name, 2 surname, 3 sex label. Names are stored as text, so a quoted
    /// name containing a comma arrives as one value with its outer quotes removed.
    /// </summary>
    private static void initializeGenerality(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _GeneralityCSVLines = getCSVFileLines(GENERALITY_CSV_PATH);
        List<Generality> _GeneralityList = new List<Generality>();

        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _GeneralityCSVLines.Length; i++)
        {
            string[] _GeneralityVariables = getLineValues(_GeneralityCSVLines[i]);
            Generality _Generality = new Generality();

            _Generality.Id = int.Parse(_GeneralityVariables[0]);
            _Generality.Name = _GeneralityVariables[1];
            _Generality.Surname = _GeneralityVariables[2];
            _Generality.Sex = SexMethods.getSex(_GeneralityVariables[3]);
            
            _GeneralityList.Add(_Generality);
        }
        int _Generalitys = _connection.InsertAll(_GeneralityList);
        Debug.Log("Generality initialization finished, " + _Generalitys + " added!");
    }

    /// <summary>
    /// Uses the same layout as BaseItem through column 5, except that column 2 is a float price
    /// modifier and no sprite column is read.
    /// </summary>
    private static void initializeItemContext(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _ItemContextCSVLines = getCSVFileLines(ITEM_CONTEXT_CSV_PATH);
        List<ItemContext> _ItemContextList = new List<ItemContext>();

        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _ItemContextCSVLines.Length; i++)
        {
            string[] _ItemContextVariables = getLineValues(_ItemContextCSVLines[i]);
            ItemContext _ItemContext = new ItemContext();

            // Column 1 is skipped. Column 2 is parsed with InvariantCulture, so "1.25" reads as
            // 1.25 whatever the device locale is.
            _ItemContext.Id = int.Parse(_ItemContextVariables[0]);
            // item has no name here
            _ItemContext.PriceModifier = float.Parse(_ItemContextVariables[2], CultureInfo.InvariantCulture);
            _ItemContext.Rarity = RarityMethods.getRarity(_ItemContextVariables[3]);
            _ItemContext.YearMin = int.Parse(_ItemContextVariables[4]);
            String _YearMaxStringValue = _ItemContextVariables[5];
            if (String.IsNullOrEmpty(_YearMaxStringValue))
            {
                _ItemContext.YearMax = MAX_YEAR_USE_CURRENT_YEAR;
            }
            else
            {
                _ItemContext.YearMax = int.Parse(_YearMaxStringValue);
            }
            _ItemContextList.Add(_ItemContext);
        }
        int _ItemContexts = _connection.InsertAll(_ItemContextList);
        Debug.Log("ItemContext initialization finished, " + _ItemContexts + " added!");
    }

    /// <summary>
    /// Same column layout and parsing as initializeItemContext, written to the ItemPersonality
    /// table.
    /// </summary>
    private static void initializeItemPersonality(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _ItemPersonalityCSVLines = getCSVFileLines(ITEM_PERSONALITY_CSV_PATH);
        List<ItemPersonality> _ItemPersonalityList = new List<ItemPersonality>();

        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _ItemPersonalityCSVLines.Length; i++)
        {
            string[] _ItemPersonalityVariables = getLineValues(_ItemPersonalityCSVLines[i]);
            ItemPersonality _ItemPersonality = new ItemPersonality();

            _ItemPersonality.Id = int.Parse(_ItemPersonalityVariables[0]);
            // item has no name here
            _ItemPersonality.PriceModifier = float.Parse(_ItemPersonalityVariables[2], CultureInfo.InvariantCulture);
            _ItemPersonality.Rarity = RarityMethods.getRarity(_ItemPersonalityVariables[3]);
            _ItemPersonality.YearMin = int.Parse(_ItemPersonalityVariables[4]);
            String _YearMaxStringValue = _ItemPersonalityVariables[5];
            if (String.IsNullOrEmpty(_YearMaxStringValue))
            {
                _ItemPersonality.YearMax = MAX_YEAR_USE_CURRENT_YEAR;
            }
            else
            {
                _ItemPersonality.YearMax = int.Parse(_YearMaxStringValue);
            }
            _ItemPersonalityList.Add(_ItemPersonality);
        }
        int _ItemPersonalitys = _connection.InsertAll(_ItemPersonalityList);
        Debug.Log("ItemPersonality initialization finished, " + _ItemPersonalitys + " added!");
    }

    /// <summary>
    /// Reads column 0 and columns 2 through 9. Column 9 becomes the sprite name with no
    /// placeholder, unlike BaseItem, so an empty cell is stored as an empty string.
    /// </summary>
    private static void initializeBaseShop(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _BaseShopCSVLines = getCSVFileLines(BASE_SHOP_CSV_PATH);
        List<BaseShop> _baseShopList = new List<BaseShop>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _BaseShopCSVLines.Length; i++)
        {
            string[] _shopVariables = getLineValues(_BaseShopCSVLines[i]);
            BaseShop _baseShop = new BaseShop();
            
            _baseShop.Id = int.Parse(_shopVariables[0]); 
            _baseShop.FamePoints = int.Parse(_shopVariables[2]);
            _baseShop.InventorySize = int.Parse(_shopVariables[3]);
            _baseShop.WorkingLocations = int.Parse(_shopVariables[4]);
            _baseShop.MaximumQueueSize = int.Parse(_shopVariables[5]);
            // The position label is mapped to its value by PositionMethods.
            _baseShop.Position = PositionMethods.getPosition(_shopVariables[6]);
            _baseShop.Price = int.Parse(_shopVariables[7]);
            _baseShop.WeeklyPrice = int.Parse(_shopVariables[8]);
            _baseShop.SpriteName = _shopVariables[9];
            _baseShopList.Add(_baseShop);
        }
        int _baseShops = _connection.InsertAll(_baseShopList);
        Debug.Log("BaseShop initialization finished, " + _baseShops + " added!");
    }

    /// <summary>
    /// Only the id column is read. Every other column in the file is ignored, so each row carries
    /// just an Id plus the defaults of a new Article.
    /// </summary>
    private static void initializeArticle(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _ArticleCSVLines = getCSVFileLines(ARTICLE_CSV_PATH);
        List<Article> _ArticleList = new List<Article>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _ArticleCSVLines.Length; i++)
        {
            string[] _articleVariables = getLineValues(_ArticleCSVLines[i]);
            Article _Article = new Article();
            
            _Article.Id = int.Parse(_articleVariables[0]); 
            _ArticleList.Add(_Article);
        }
        int _Articles = _connection.InsertAll(_ArticleList);
        Debug.Log("Article initialization finished, " + _Articles + " added!");
    }
    
    /// <summary>
    /// Columns 1 and 2 are skipped. Columns 3 and 5 go through bool.Parse, which accepts "True" or
    /// "false" in any letter case but throws on "1", "0" or an empty cell.
    /// </summary>
    private static void initializeDirectEvent(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _DirectEventCSVLines = getCSVFileLines(DIRECT_EVENT_CSV_PATH);
        List<DirectEvent> _DirectEventList = new List<DirectEvent>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _DirectEventCSVLines.Length; i++)
        {
            string[] _directEventVariables = getLineValues(_DirectEventCSVLines[i]);
            DirectEvent _DirectEvent = new DirectEvent();

            _DirectEvent.Id = int.Parse(_directEventVariables[0]);
            _DirectEvent.Positive = bool.Parse(_directEventVariables[3]);
            _DirectEvent.Condition = EventConditionMethods.getEventCondition(_directEventVariables[4]);
            _DirectEvent.InWindow = bool.Parse(_directEventVariables[5]);
            _DirectEvent.Effect = EventEffectMethods.getEventEffect(_directEventVariables[6]);
            _DirectEvent.Frequency = int.Parse(_directEventVariables[7]);
            // ValueMin and ValueMax are stored as given; nothing here checks that min is at most
            // max.
            _DirectEvent.ValueMin = int.Parse(_directEventVariables[8]);
            _DirectEvent.ValueMax = int.Parse(_directEventVariables[9]);
            _DirectEvent.Life = int.Parse(_directEventVariables[10]);
            _DirectEventList.Add(_DirectEvent);
        }
        int _DirectEvents = _connection.InsertAll(_DirectEventList);
        Debug.Log("DirectEvent initialization finished, " + _DirectEvents + " added!");
    }

    /// <summary>
    /// The description (column 1) and item key (column 5) are kept as raw strings. Column 4 is
    /// mapped to an NPC key, and column 2 goes through bool.Parse.
    /// </summary>
    private static void initializeEncounter(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _EncounterCSVLines = getCSVFileLines(ENCOUNTER_CSV_PATH);
        List<Encounter> _EncounterList = new List<Encounter>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _EncounterCSVLines.Length; i++)
        {
            string[] _encounterVariables = getLineValues(_EncounterCSVLines[i]);
            Encounter _Encounter = new Encounter();

            _Encounter.Id = int.Parse(_encounterVariables[0]);
            _Encounter.Description = _encounterVariables[1];
            _Encounter.HasPriority = bool.Parse(_encounterVariables[2]);
            _Encounter.Frequency = int.Parse(_encounterVariables[3]);
            _Encounter.NpcKey = EncounterNPCMethods.GetEncounterNPC(_encounterVariables[4]);
            _Encounter.ItemKey = _encounterVariables[5];
            _EncounterList.Add(_Encounter);
        }
        int _Encounters = _connection.InsertAll(_EncounterList);
        Debug.Log("Encounter initialization finished, " + _Encounters + " added!");
    }
    
    /// <summary>
    /// Column 1 links each condition to an Encounter id. Nothing here checks that the encounter
    /// exists; the only ordering is that loadAllCSVOnDatabase runs this after initializeEncounter.
    /// </summary>
    private static void initializeEncounterCondition(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _EncounterConditionCSVLines = getCSVFileLines(ENCOUNTER_CONDITION_CSV_PATH);
        List<EncounterCondition> _EncounterConditionList = new List<EncounterCondition>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _EncounterConditionCSVLines.Length; i++)
        {
            string[] _encounterConditionVariables = getLineValues(_EncounterConditionCSVLines[i]);
            EncounterCondition _EncounterCondition = new EncounterCondition();

            _EncounterCondition.Id = int.Parse(_encounterConditionVariables[0]);
            _EncounterCondition.EncounterId = int.Parse(_encounterConditionVariables[1]);
            _EncounterCondition.Key = EncounterConditionKeyMethods.GetEncounterConditionKey(_encounterConditionVariables[2]);
            _EncounterCondition.Value = _encounterConditionVariables[3];

            _EncounterConditionList.Add(_EncounterCondition);
        }
        int _EncounterConditions = _connection.InsertAll(_EncounterConditionList);
        Debug.Log("EncounterCondition initialization finished, " + _EncounterConditions + " added!");
    }
    
    /// <summary>
    /// Column 1 ties the dialogue to an encounter id. Column 3 marks a starting dialogue and must
    /// be text that bool.Parse accepts.
    /// </summary>
    private static void initializeDialogue(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _DialogueCSVLines = getCSVFileLines(DIALOGUE_CSV_PATH);
        List<Dialogue> _DialogueList = new List<Dialogue>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _DialogueCSVLines.Length; i++)
        {
            string[] _dialogueVariables = getLineValues(_DialogueCSVLines[i]);
            Dialogue _Dialogue = new Dialogue();

            _Dialogue.Id = int.Parse(_dialogueVariables[0]);
            _Dialogue.EncounterId = int.Parse(_dialogueVariables[1]);
            _Dialogue.Description = _dialogueVariables[2];
            _Dialogue.IsStart = bool.Parse(_dialogueVariables[3]);
            _Dialogue.BaloonTextKey = _dialogueVariables[4];

            _DialogueList.Add(_Dialogue);
        }
        int _Dialogues = _connection.InsertAll(_DialogueList);
        Debug.Log("Dialogue initialization finished, " + _Dialogues + " added!");
    }

    /// <summary>
    /// Each choice belongs to a dialogue (column 1), takes its button position from column 2, and
    /// may name a following dialogue in column 8. Condition and effect keys are mapped to their
    /// types, while their values stay as strings.
    /// </summary>
    private static void initializeDialogueChoice(SQLite4Unity3d.SQLiteConnection _connection)
    {
        string[] _DialogueChoiceCSVLines = getCSVFileLines(DIALOGUE_CHOICE_CSV_PATH);
        List<DialogueChoice> _DialogueChoiceList = new List<DialogueChoice>();
        
        // i=1 because the first line has the columns names, not data
        for (int i = 1; i < _DialogueChoiceCSVLines.Length; i++)
        {
            string[] _dialogueChoiceVariables = getLineValues(_DialogueChoiceCSVLines[i]);
            DialogueChoice _DialogueChoice = new DialogueChoice();

            _DialogueChoice.Id = int.Parse(_dialogueChoiceVariables[0]);
            _DialogueChoice.DialogueId = int.Parse(_dialogueChoiceVariables[1]);
            _DialogueChoice.ButtonOrder = int.Parse(_dialogueChoiceVariables[2]);
            _DialogueChoice.TextKey = _dialogueChoiceVariables[3];
            _DialogueChoice.ConditionKey = DialogueChoiceConditionKeyMethods.GetDialogueChoiceConditionKey(_dialogueChoiceVariables[4]);
            _DialogueChoice.ConditionValue = _dialogueChoiceVariables[5];
            _DialogueChoice.EffectKey = DialogueChoiceEffectKeyMethods.GetDialogueChoiceEffectKey(_dialogueChoiceVariables[6]);
            _DialogueChoice.EffectValue = _dialogueChoiceVariables[7];
            string _nextDialogueIdString = _dialogueChoiceVariables[8];
            // An empty column 8 stores -1 as the "no next dialogue" marker. Example: "" gives -1,
            // and "12" gives 12.
            if (string.IsNullOrEmpty(_nextDialogueIdString))
            {
                _DialogueChoice.NextDialogueId = -1;
            }
            else
            {
                _DialogueChoice.NextDialogueId = int.Parse(_nextDialogueIdString);
            }

            _DialogueChoiceList.Add(_DialogueChoice);
        }
        int _DialogueChoices = _connection.InsertAll(_DialogueChoiceList);
        Debug.Log("DialogueChoice initialization finished, " + _DialogueChoices + " added!");
    }
    
    /// <summary>
    /// Runs every table loader once, in this order, on the given connection. It neither clears
    /// tables nor checks for existing rows, so what a second call does is left to the table schema
    /// and the caller.
    /// </summary>
    public static void loadAllCSVOnDatabase(SQLite4Unity3d.SQLiteConnection _connection)
    {
        initializeBaseItem(_connection);
        initializeGenerality(_connection);
        initializeItemContext(_connection);
        initializeItemPersonality(_connection);
        initializeBaseShop(_connection);
        initializeArticle(_connection);
        initializeDirectEvent(_connection);
        initializeEncounter(_connection);
        initializeEncounterCondition(_connection);
        initializeDialogue(_connection);
        initializeDialogueChoice(_connection);
    }

    /// <summary>
    /// Returns the whole file as text, or an empty string after logging an error. On Android it
    /// polls the WWW request in a loop until isDone, which blocks the calling thread; on other
    /// platforms it uses File.Exists and File.ReadAllText.
    /// </summary>
    public static string ReadFileToString(string filePath)
    {
        if (Utils.IsAndroidPlatform())
        {
            var _reader = new WWW(filePath);
            while (!_reader.isDone)
            {
            }
            if (_reader.error != null)
            {
                Debug.LogError("Error while reading file " + filePath + " (Android): " + _reader.error);
                // An empty result makes getCSVFileLines return a single empty line. The loaders
                // skip that line as the header, so the table gets zero rows instead of throwing.
                return "";
            }
            return _reader.text;
        }

        // Default behavior (desktop)
        if (!File.Exists(filePath))
        {
            Debug.LogError("File " + filePath + " does not exists!");
            return "";
        }
        return File.ReadAllText(filePath);
    }

    /// <summary>
    /// Example: "id,name\n1,a\n2,b\n" becomes three lines, and the first is the header. An empty
    /// file becomes one empty line.
    /// </summary>
    public static string[] getCSVFileLines(string filePath)
    {
        // Splits on '\n' only, after the file's final newline is trimmed; a '\r' left by CRLF files is
        // removed later by Trim in getLineValues.
        return ReadFileToString(filePath).TrimEnd().Split(CSV_LINE_DELIMITER);
    }

    /// <summary>
    /// Splits on every comma, then walks the pieces and rejoins each run that opens with a quote
    /// and closes with one, putting back the commas between pieces and dropping the outer quotes.
    /// Example: a,"b,c",d splits into a | "b | c" | d and yields a | b,c | d.
    /// </summary>
    public static string[] getLineValues (string line)
    {
        // remove empty spaces and weird characters that come from excel csv files
        string[] _rawValues = line.Trim().Split(CSV_VALUE_DELIMITER);
        List<string> _finalValues = new List<string>();

        // Holds the pieces of an open quoted field, each followed by the comma that the split
        // removed.
        String _groupedValues = ""; 
        // True from the piece that opens a quote until the piece that closes it.
        bool _isGroupingValues = false;
                
        for (int i = 0; i < _rawValues.Length; i++)
        {
            // Doubled quotes are collapsed before the start and end checks, so an escaped quote at
            // a field edge is read as a grouping quote; an empty quoted field is kept whole.
            String _value = !_isGroupingValues && _rawValues[i] == "\"\"" ? _rawValues[i] : _rawValues[i].Replace(VALUE_GROUPING_CHAR.ToString() + VALUE_GROUPING_CHAR.ToString(), VALUE_GROUPING_CHAR.ToString());
            
            // no grouping start char
            if (!_value.StartsWith(VALUE_GROUPING_CHAR.ToString()))
            {
                // no starting char, no group, just add
                if (!_isGroupingValues)
                {
                    _finalValues.Add(_value);
                }
                // no starting char but its grouping
                else
                {
                    // no start char, is grouping, ends with grouping char = finish grouping
                    if (_value.EndsWith(VALUE_GROUPING_CHAR.ToString()))
                    {
                        // Drops the closing quote. The earlier pieces already carry their trailing
                        // commas, so the joined value has its original commas back.
                        _value = _value.Remove(_value.Length-1, 1);
                        _groupedValues = _groupedValues + _value;
                        _finalValues.Add(_groupedValues);
                        _isGroupingValues = false;
                        _groupedValues = "";
                    }
                    // no start char, is grouping, no end grouping= add to group
                    else
                    {
                        _groupedValues = _groupedValues + _value + CSV_VALUE_DELIMITER.ToString();
                    }
                }
            }
            // starts with grouping char
            else
            {
                // The opening quote is removed before the end check, so a piece made of a single
                // quote becomes empty and opens a group instead of closing one.
                _value = _value.Remove(0,1);
                // start with char and ends with grouping char = single value
                if (_value.EndsWith(VALUE_GROUPING_CHAR.ToString()))
                {
                    // Example: "abc" in quotes yields abc. Any unfinished group is reset at this
                    // point and its text is not added.
                    _value = _value.Remove(_value.Length-1, 1);
                    _isGroupingValues = false;
                    _groupedValues  = "";
                    _finalValues.Add(_value);
                }
                // start with group char, no end = start grouping 
                else
                {
                    _isGroupingValues = true;
                    // If a group is already open, a piece that begins with a quote is appended to
                    // that same group.
                    _groupedValues = _groupedValues + _value + CSV_VALUE_DELIMITER.ToString();
                }
            }
        }
        // If the line ends while a group is still open, the accumulated text is never added, and
        // the row returns fewer values than it has columns.
        return _finalValues.ToArray();
    }
}
