/*
 * Holds the whole game state that JsonUtility serializes: phase, difficulty, player, shop,
 * statistics, advertisement lists, encounter progress, achievements, day, cash and reputation.
 * Cash changes through InitializeCash, Pay, Earn and PreFailHelp. Pay and Earn also record the
 * amount in GameStats, so the statistics follow the balance. IncrementDay ages the direct events
 * and removes expired ones. Encounter progress is kept in the completed-id list, the outcome list
 * and the last/next encounter days that AddCompletedEncounter updates together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Game
{
    [SerializeField]    private GamePhase gamePhase = GamePhase.NULL;
    [SerializeField]    private string language = null;
    [SerializeField]    private DifficultyLevel difficulty = DifficultyLevel.EASY;
    [SerializeField]    private PC pc = new PC();
    [SerializeField]    private Shop shop = new Shop();
    [SerializeField]    private GameStats gameStats = new GameStats();

    [SerializeField]    private List<StartDayWindowData> windowList = new List<StartDayWindowData>();
    [SerializeField]    private List<Employee> employeeAdList = new List<Employee>();
    [SerializeField]    private List<BaseShop> shopAdList = new List<BaseShop>();
    [SerializeField]    private List<DirectEvent> eventAdList = new List<DirectEvent>();
    [SerializeField]    private List<RewardEvent> rewardAdList = new List<RewardEvent>();
    [SerializeField]    private List<AuctionEvent> auctionAdList = new List<AuctionEvent>();
    [SerializeField]    private List<Article> dummyAdList = new List<Article>();
    [SerializeField]    private int nextAuctionBuyDay = -1;
    [SerializeField]    private AuctionSell currentAuctionSell = null;
    [SerializeField]    private List<DirectEvent> directEventList = new List<DirectEvent>();
    [SerializeField]    private List<NPCAssetInfo> npcAssetInfoList = new List<NPCAssetInfo>();
    [SerializeField]    private int activeEncounterId = -1;
    [SerializeField]    private int activeDialogueId = -1;
    [SerializeField]    private List<int> completedEncounterIdList = new List<int>();
    [SerializeField]    private int nextEncounterDay = -1;
    [SerializeField]    private int lastEncounterDay = -1;
    [SerializeField]    private List<EncounterOutcome> encounterOutcomeList = new List<EncounterOutcome>();
    [SerializeField]    private List<string> unlockedAchievementList = new List<string>();

    [SerializeField]    private int day = 0;
    /// <summary>
    /// ReputationLevel is derived from this raw point value on every read, through
    /// PCReputationMethods.
    /// </summary>
    [SerializeField]    private int reputation = PCReputationMethods.STARTING_REPUTATION_POINTS;
    [SerializeField]    private int cash = 0;
    [SerializeField]    private float timePlayed = 0f;
    [SerializeField]    private int callExpertAvailable = 0;
    [SerializeField]    private int brainwashAvailable = 0;
    [SerializeField]    private bool infiniteMode = false;
    /// <summary>
    /// Remaining pre-fail help charges. PreFailHelp decrements the count, and PreFailCashAvailable
    /// reports whether it is still above zero.
    /// </summary>
    [SerializeField]
    private int preFailCashTimesAvailable = GameManager.PRE_FAIL_HELP_STARTING_CHARGES_NUMBER;
    public GamePhase GamePhase { get => gamePhase; set => gamePhase = value; }
    public string Language { get => language; set => language = value; }
    public PC Pc { get => pc; }
    public Shop Shop { get => shop; }
    public GameStats GameStats { get => gameStats; }

    /// <summary>
    /// The list properties hand out the live list, so callers can change it in place. Their setters
    /// replace the reference that is saved.
    /// </summary>
    public List<StartDayWindowData> WindowList {
        get {
            return windowList;
        }
        set {
            windowList = value;
        }
    }

    public List<Employee> EmployeeAdList
    {
        get { return employeeAdList; }
        set { employeeAdList = value; }
    }

    public List<BaseShop> ShopAdList
    {
        get { return shopAdList; }
        set { shopAdList = value; }
    }

    public List<DirectEvent> EventAdList
    {
        get { return eventAdList; }
        set { eventAdList = value; }
    }

    public List<Article> DummyAdList
    {
        get { return dummyAdList; }
        set { dummyAdList = value; }
    }

    public int NextAuctionBuyDay
    {
        get { return nextAuctionBuyDay; }
        set { nextAuctionBuyDay = value; }
    }

    public AuctionSell CurrentAuctionSell
    {
        get { return currentAuctionSell; }
        set { currentAuctionSell = value; }
    }

    public List<NPCAssetInfo> NpcAssetInfoList { get => npcAssetInfoList; set => npcAssetInfoList = value; }
    /// <summary>
    /// These values have no setter. Day changes only through IncrementDay, and cash only through
    /// InitializeCash, Pay, Earn and PreFailHelp.
    /// </summary>
    public DifficultyLevel Difficulty { get => difficulty; }
    public int Day { get => day; }
    public int Cash { get => cash; }
    public List<DirectEvent> DirectEventList { get => directEventList; set => directEventList = value; }
    public List<RewardEvent> RewardAdList { get => rewardAdList; set => rewardAdList = value; }
    public List<AuctionEvent> AuctionAdList { get => auctionAdList; set => auctionAdList = value; }
    public bool PreFailCashAvailable { get => preFailCashTimesAvailable > 0; }
    public int PreFailCashTimesAvailable { get => preFailCashTimesAvailable; }

    /// <summary>
    /// Adds the PC's characteristic total and the base shop's fame. A missing Shop or BaseShop
    /// counts as 0. For example, characteristics totalling 12 plus shop fame 5 give 17. Level is
    /// recomputed from this sum on every access rather than stored.
    /// </summary>
    public int FamePoints
    {
        get
        {
            int shopFamePoints = 0;
            if (Shop != null && Shop.BaseShop != null)
            {
                shopFamePoints = Shop.BaseShop.FamePoints;
            }
            return Pc.SumOfCharacteristics + shopFamePoints;
        }
    }
    public PCLevel Level { get { return PCLevelMethods.GetLevel(FamePoints); } }
    public int Reputation { get => reputation; set => reputation = value; }
    public PCReputation ReputationLevel { get { return PCReputationMethods.GetReputationLevel(reputation); } }
    public int CallExpertAvailable { get => callExpertAvailable; set => callExpertAvailable = value; }
    public int BrainwashAvailable { get => brainwashAvailable; set => brainwashAvailable = value; }
    public bool InfiniteMode { get => infiniteMode; set => infiniteMode = value; }
    public int ActiveEncounterId { get => activeEncounterId; set => activeEncounterId = value; }
    public int LastEncounterDay { get => lastEncounterDay; }
    public int NextEncounterDay { get => nextEncounterDay; set => nextEncounterDay = value; }
    public int ActiveDialogueId { get => activeDialogueId; set => activeDialogueId = value; }
    public float TimePlayed { get => timePlayed; }
    public List<EncounterOutcome> EncounterOutcomeList { get => encounterOutcomeList; }

    /// <summary>
    /// There is no duplicate check, so an id added twice is stored twice. IsAchievementUnlocked
    /// still reports it correctly.
    /// </summary>
    public void AddUnlockedAchievement(string achievementId)
    {
        unlockedAchievementList.Add(achievementId);
    }

    public bool IsAchievementUnlocked(string achievementId)
    {
        return unlockedAchievementList.Contains(achievementId);
    }

    public void IncrementTimePlayed(float amountPlayed)
    {
        timePlayed += amountPlayed;
    }

    /// <summary>
    /// Each direct event with positive Life loses one, and any event at 0 is then removed. An event
    /// with Life 1 is removed by this same call, and one already at 0 is removed too. An event with
    /// negative Life is never decremented and is never removed here.
    /// </summary>
    public void IncrementDay()
    {
        day++;
        foreach (DirectEvent directEvent in DirectEventList)
        {
            if (directEvent.Life > 0)
            {
                directEvent.Life--;
            }
        }
        directEventList.RemoveAll(x => x.Life == 0);
    }

    /// <summary>
    /// Zero counts as not positive, so PreFailHelpIsNeeded applies at exactly 0 as well as below
    /// it.
    /// </summary>
    public bool IsCashPositive()
    {
        return cash > 0;
    }

    /// <summary>
    /// Difficulty based or manually set starting cash
    /// </summary>
    /// <param name="manualCash">Given manually cash</param>
    public void InitializeCash(int manualCash = 0)
    {
        // An argument of 0 always selects the difficulty amount, so an explicit starting cash of 0
        // cannot be set. For example, if getStartingMoney returns 1000, cash becomes 2000.
        if (manualCash == 0)
        {
            cash = DifficultyLevelMethods.getStartingMoney(Difficulty);
            // starting money x2
            cash *= 2;
        }
        else
        {
            cash = manualCash;
        }
    }

    /// <summary>
    /// There is no floor, so cash may go negative. The stats record the amount as an expense and as
    /// a negative balance change.
    /// </summary>
    public void Pay(int amount)
    {
        cash -= amount;
        gameStats.Pay(amount);
    }

    public void Earn(int amount)
    {
        // The widening cast keeps the sum from overflowing int before the comparison. For example,
        // cash 2,147,483,000 plus 1,000 is past the limit and is capped. A sum exactly equal to
        // int.MaxValue takes the capping branch too, with the same result.
        if ((long)cash + amount < int.MaxValue)
        {
            cash += amount;
        }
        else
        {
            Debug.LogError("Capping cash to int.MaxValue!");
            cash = int.MaxValue;
        }
        // The stats receive the full amount even when cash was capped, so their totals can exceed
        // the cash actually gained.
        gameStats.Earn(amount);
    }

    /// <summary>
    /// True when cash is zero or below and at least one help charge remains.
    /// </summary>
    public bool PreFailHelpIsNeeded()
    {
        return !IsCashPositive() && PreFailCashAvailable;
    }

    /// <summary>
    /// The charge is decremented without checking whether one remains. PreFailHelpIsNeeded is the
    /// method that tests for remaining charges. The help cash goes through Earn, so it is also
    /// counted in the earnings statistics.
    /// </summary>
    public void PreFailHelp()
    {
        preFailCashTimesAvailable--;
        Earn(GameManager.PRE_FAIL_HELP_CASH_AMOUNT);

        // Runs after Earn, so the reported cash already includes the help amount.
        AnalyticsService.PreFailHelp(
            day, 
            cash, 
            ShopManager.Instance.GetNumberOfItemsInInventory(),
            gameStats.GetStats(GameStatType.ITEMS_SOLD).GameTotal,
            gameStats.GetStats(GameStatType.ITEMS_BOUGHT).GameTotal);
    }

    /// <summary>
    /// Keeps each outcome at most once, so a single Remove clears an outcome that was added through
    /// this method.
    /// </summary>
    public void AddEncounterOutcome(EncounterOutcome encounterOutcome)
    {
        if (!encounterOutcomeList.Contains(encounterOutcome))
        {
            encounterOutcomeList.Add(encounterOutcome);
        }
    }

    public void RemoveEncounterOutcome(EncounterOutcome encounterOutcome)
    {
        encounterOutcomeList.Remove(encounterOutcome);
    }

    /// <summary>
    /// List.Remove drops only the first occurrence. AddCompletedEncounter does not deduplicate, so
    /// an id added twice still counts as completed after one removal.
    /// </summary>
    public void RemoveCompletedEncounter(int encounterId)
    {
        completedEncounterIdList.Remove(encounterId);
    }

    public bool HasEncounterOutcome(EncounterOutcome encounterOutcome)
    {
        if (encounterOutcomeList == null || encounterOutcomeList.Count == 0)
        {
            return false;
        }
        return encounterOutcomeList.Contains(encounterOutcome);
    }

    /// <summary>
    /// Builds a new list on every call. GetVisibleEncounterOutcomeListCount rebuilds it just to
    /// count. Any stored outcome without a visibility entry makes IsVisibleToPlayer, and so this
    /// method, throw.
    /// </summary>
    public List<EncounterOutcome> GetVisibleEncounterOutcomeList()
    {
        List<EncounterOutcome> list = new List<EncounterOutcome>();
        foreach (var eo in encounterOutcomeList)
        {
            if (eo.IsVisibleToPlayer())
            {
                list.Add(eo);
            }
        }
        return list;
    }

    public int GetVisibleEncounterOutcomeListCount()
    {
        return GetVisibleEncounterOutcomeList().Count;
    }

    /// <summary>
    /// Records the id, stamps the current day as the last encounter day and resets the next
    /// encounter day to the EncounterService constant, all in one step.
    /// </summary>
    public void AddCompletedEncounter(int encounterId)
    {
        completedEncounterIdList.Add(encounterId);
        lastEncounterDay = day;
        nextEncounterDay = EncounterService.RESET_NEXT_ENCOUNTER_DAY;
    }

    public bool HasCompletedEncounter(int encounterId)
    {
        if (completedEncounterIdList == null || completedEncounterIdList.Count == 0)
        {
            return false;
        }
        return completedEncounterIdList.Contains(encounterId);
    }

    public override string ToString()
    {
        return string.Format("[GAME: Pc={0}, Difficulty={1}, Day={2}, Shop={3}, Stats={4}]"
            , pc.ToString(), difficulty.ToString(), day, shop.ToString(), gameStats.ToString());
    }

    /// <summary>
    /// JsonUtility writes public fields and fields marked SerializeField. On failure the error is
    /// logged and reported, and null is returned.
    /// </summary>
    public string ToJson()
    {
        try
        {
            return JsonUtility.ToJson(this);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            AnalyticsService.ReportError("JSON", ex.Message);
        }

        return null;
    }

    /// <summary>
    /// If ToJson returned null, GetBytes throws ArgumentNullException. That exception is caught and
    /// reported as JSON_B, so null is returned in that case too.
    /// </summary>
    public byte[] ToJsonBytes()
    {
        try
        {
            return System.Text.Encoding.Default.GetBytes(ToJson());
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            AnalyticsService.ReportError("JSON_B", ex.Message);
        }

        return null;
    }
}
