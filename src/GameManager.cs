/*
 * Holds the current Game, which persists across scenes, and applies the game-level rules around
 * it: new, loaded and saved games, day rollover, buying and selling, win and loss checks, and
 * employee charges. One instance survives scene loads, and any duplicate destroys itself in Awake.
 * SaveGame syncs the language and adds the elapsed play time before writing. The end-game paths
 * send analytics, achievements and leaderboard data before switching scenes through
 * MainGameDirector. Most methods read or change the game field, so StartNewGame or LoadGame must
 * run first.
 */
using System.Linq;
using UnityEngine;
using Localization;
using Common;

public class GameManager : MonoBehaviour
{
	static private GameManager instance;

	//WIN CONDITIONS
	public static int CASH_TO_WIN = 500000000;
	/// <summary>
	/// Thresholds used by WinConditionTriggered, each compared with &gt;=; they are mutable
	/// statics, not constants.
	/// </summary>
	public static int DAYS_TO_WIN = 1095;
	public static int FAME_POINTS_TO_WIN = PCLevelMethods.MAXIMUM_FAME_POINTS;

	public static int PRE_FAIL_HELP_STARTING_CHARGES_NUMBER = 3;
	private static int PRE_FAIL_HELP_CASH_AMOUNT_LITE = 5000;
	private static int PRE_FAIL_HELP_CASH_AMOUNT_PREMIUM = 10000;
	/// <summary>
	/// Starts at the premium amount; the lite amount is a separate private value.
	/// </summary>
	public static int PRE_FAIL_HELP_CASH_AMOUNT = PRE_FAIL_HELP_CASH_AMOUNT_PREMIUM;

	[SerializeField]
	private Game game;

	/// <summary>
	/// Time.time at the last play-time accounting point, so each save adds only the time since the
	/// previous save or since Awake.
	/// </summary>
	private float lastTrackedTimePlaying;

	[SerializeField]
	private bool disclaimerDisplayed = false;

	private string endGameDescription;
	/// <summary>
	/// Starts null and is set by GoToWinGame; the public setter can also change it.
	/// </summary>
	private WinCondition? victoryType = null;

	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}

	public Game Game
	{
		get
		{
			return game;
		}
	}

	public bool DisclaimerDisplayed
	{
		get
		{
			return disclaimerDisplayed;
		}
		set
		{
			disclaimerDisplayed = value;
		}
	}

	public string EndGameDescription
	{
		get
		{
			return endGameDescription;
		}
		set
		{
			endGameDescription = value;
		}
	}
		
	public WinCondition? VictoryType
	{
		get
		{
			return victoryType;
		}
		set
		{
			victoryType = value;
		}
	}

	void Awake ()
	{
		if (instance != null && instance != this)
		{
			// Destroy game object if instance already exists.
			Destroy(this.gameObject);
			return;
		}
		instance = this;

		// Keeps this object across scene loads so the current Game survives scene changes.
		DontDestroyOnLoad(this.gameObject);
        
        Input.multiTouchEnabled = false;
		//Always keep the screen on
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //Set the framerate. 60fps is more than enough.
        Application.targetFrameRate = 60;

		// Play-time tracking starts here; time before Awake is never counted.
		lastTrackedTimePlaying = Time.time;
	}

	// Metodo di gestione della logicat di un nuovo gioco
	public void StartNewGame()
	{
		// A fresh Game takes the active localization, so the language is recorded with it from the
		// start.
		game = new Game ();
		game.Language = LocalizationService.Instance.Localization;
	}

	//Metodo di gestione del caricamento di un gioco
	public void LoadGame(Game loadedGame)
	{
		// Replaces the current game outright; lastTrackedTimePlaying is not reset, so the next
		// save counts time since Awake or since the previous save.
		game = loadedGame;
	}

	//Metodo di gestione della logica del Salvataggio di un gioco
	public bool SaveGame(bool updateBackup = false)
	{
		if (game.Language != LocalizationService.Instance.Localization) 
		{
			game.Language = LocalizationService.Instance.Localization;
		}

		// Play time is added before SaveService runs, so even a failed save counts it. Example:
		// with Awake at Time.time 10, saves at 100 and 160 add 90 and then 60 seconds.
		IncrementTimePlayed ();

		return SaveService.SaveGame (game, updateBackup);
	}

	private void IncrementTimePlayed()
	{
		float currentTime = Time.time;
		game.IncrementTimePlayed(currentTime - lastTrackedTimePlaying);
		lastTrackedTimePlaying = currentTime;
	}

	//Metodo di gestione della cancellazione di un gioco
	public void DeleteSaveGame()
	{
		SaveService.DeleteSavegame();
	}

	public void StartNewDay()
	{
		// Advances the day, empties the per-day lists and resets the daily stats. The weekly stats
		// are reset as well, but only when the new day is the first of a week.
		game.IncrementDay ();
		game.WindowList.Clear();
		game.EmployeeAdList.Clear();
		game.ShopAdList.Clear();
		game.EventAdList.Clear();
		game.RewardAdList.Clear();
		game.AuctionAdList.Clear();
		game.DummyAdList.Clear();

		game.GameStats.ResetDailyStats();

		if (Utils.IsFirstDayOfWeek (game.Day))
		{
			game.GameStats.ResetWeeklyStats ();
		}

		SetDailyEmployeeCallsAvailable ();

	    // Each employee task loses one Life per day.
	    for (int i = 0; i < game.Shop.EmployeeTasks.Count; i++)
	    {
	        game.Shop.EmployeeTasks.ElementAt(i).Life--;
	    }
    }

	public void Buy(Item item, int pricePaid, int estimatedPrice, bool identifiedAsCounterfeit, bool customerServed = true)
	{
		// Order of steps: cash first, then the stats with the item's final rarity, then the shop
		// inventory.
		game.Pay(pricePaid);

		game.GameStats.IncrementItemsBought(pricePaid, item.FinalRarity, identifiedAsCounterfeit, customerServed);

		ShopManager.Instance.AddItem(item, pricePaid, estimatedPrice, identifiedAsCounterfeit);
	}

	public void Sell(InventoryItem inventoryItem, int price, bool customerServed = true, bool removeItemFromInventory = true)
	{
		game.Earn(price);
		game.GameStats.IncrementItemsSold(price, inventoryItem.Item.FinalRarity, inventoryItem.IdentifiedAsCounterfeit, customerServed);

		// Passing false records the sale's cash and stats but keeps the item in the inventory.
		if (removeItemFromInventory) 
		{
			ShopManager.Instance.RemoveItem (inventoryItem);
		}
	}

    /// <summary>
    /// Returns true only when game.Level is higher after swapping the shop and paying its price; a
    /// rise is also reported to analytics with the current day.
    /// </summary>
    public bool BuyShop(BaseShop baseShop)
    {
		PCLevel prevPCLvl = game.Level;

		game.Shop.BaseShop = baseShop;

		game.Pay(baseShop.Price);

		PCLevel postPCLvl = game.Level;
		bool hasLevelledUp = postPCLvl > prevPCLvl;

		if(postPCLvl > prevPCLvl)
		{
			AnalyticsService.LevelUp (game.Day, postPCLvl);
		}

		return hasLevelledUp;
    }

    public void NoDeal()
	{
		// A customer who left without a deal still counts toward customers, plus one no-deal.
		game.GameStats.IncrementCustomers ();
		game.GameStats.IncrementNoDeals ();
	}

	//Considering only additions for the moment
	//When a set value will be explicitly passed in XMLs, additions AND set values must be considered together
	public int GetDirectEventModifier(EventEffect effect)
	{
		// Sums ValueMax over every direct event with the given effect and returns 0 when none
		// match. Example: two QUEUE_MOD events of 10 and 15 give 25.
		int modifier = 0;
		foreach(DirectEvent de in game.DirectEventList)
		{
			if(de.Effect == effect)
			{
				modifier += de.ValueMax;
			}
		}
		return modifier;
	}

	public float GetDirectEventQueueModifierPercentage()
	{
		// Turns percentage points into a fraction, so 25 becomes 0.25.
		return GetDirectEventModifier (EventEffect.QUEUE_MOD) / 100f;
	}

	public WinCondition? WinConditionTriggered()
	{
		// Infinite mode never wins. Otherwise the checks run in the order cash, days, fame, so a
		// game meeting several conditions reports the first one it reaches; cash at or above
		// CASH_TO_WIN wins as CASH even on the final day.
		if (game.InfiniteMode)
		{
			return null;
		}
		else if (game.Cash >= CASH_TO_WIN) 
		{
			return WinCondition.CASH;
		} 
		else if (game.Day >= DAYS_TO_WIN) 
		{
			return WinCondition.DAYS;
		} 
		else if (game.FamePoints >= FAME_POINTS_TO_WIN) 
		{
			return WinCondition.LEVEL;
		} 
		else 
		{
			return null;
		}
	}

	public void GoToWinGame(WinCondition winCondition, bool weeklyAchievementsUnlocked)
	{
		switch (winCondition)
		{
		case WinCondition.CASH:
			{ 
				endGameDescription = TextManager.WinConditionCashDescription(); 
				break;
			}
		case WinCondition.DAYS:
			{
				endGameDescription = TextManager.WinConditionDayDescription(); 
				break;
			}
		case WinCondition.LEVEL:
			{ 
				endGameDescription = TextManager.WinConditionLevelDescription(); 
				break;
			}
		default:
			{
				// An unhandled condition throws before any state changes.
				throw new UnityException ("WinCondition " + winCondition + " not handled in GoToWinGame!");
			}
		}

		victoryType = winCondition;

		AnalyticsService.WinGame (victoryType.ToString (), game.Day, game.Cash, game.Pc.SumOfCharacteristics, game.Shop.BaseShop.Id, ShopManager.Instance.GetNumberOfItemsInInventory(), game.TimePlayed);
		AchievementService.UpdateEndGameAchievements ((WinCondition)victoryType);
		// Skipped when the end-day flow already updated the weekly achievements for this day.
		if (!weeklyAchievementsUnlocked) 
		{
			AchievementService.UpdateWeeklyAchievements (game.InfiniteMode);
		}

		LeaderboardService.UpdateWeeklyLeaderboards (game.Day, game.InfiniteMode, game.GameStats.GetStats (GameStatType.EARNINGS).GameTotal, 
			game.GameStats.GetStats (GameStatType.ITEMS_SOLD_MAX_PRICE).WeeklyTotal, game.Pc.Nickname);
		LeaderboardService.UpdateWinGameLeaderboards (game.Day, game.TimePlayed, game.InfiniteMode, game.Pc.Nickname);

		// After a win the game switches to infinite mode and is saved, so WinConditionTriggered
		// returns null from then on and play can continue.
		game.InfiniteMode = true;
		SaveGame (false);

		MainGameDirector.Instance.GoToEndGameWin ();
	}

	public LoseCondition? LoseConditionTriggered()
	{			
		// A loss requires both that cash is not positive and that no pre-fail cash help remains;
		// the description is set here so it is ready right after the check.
		if (!game.IsCashPositive () && !game.PreFailCashAvailable)
		{
			endGameDescription = TextManager.LoseConditionCashDescription();
			return LoseCondition.CASH;
		}
		return null;
	}

	public void GoToLoseGame(LoseCondition loseCondition, bool weeklyAchievementsUnlocked)
	{
		switch (loseCondition)
		{
		case LoseCondition.CASH:
			{ 
				endGameDescription = TextManager.LoseConditionCashDescription(); 
				break;
			}
		case LoseCondition.SHOP_CLOSED:
			{ 
				endGameDescription = TextManager.LoseConditionShopClosedDescription(); 
				break;
			}
		case LoseCondition.TAKEN_BY_MAFIA:
			{
				endGameDescription = TextManager.LoseConditionTakenByMafiaDescription(); 
				break;
			}
		case LoseCondition.PRISON:
			{ 
				endGameDescription = TextManager.LoseConditionPrisonDescription(); 
				break;
			}
		default:
			{
				throw new UnityException("LoseCondition "+loseCondition+" not handled in GoToLoseGame!"); 
			}
		}
		// Unlike a win, this path neither sets infinite mode nor saves. It switches to the lose
		// scene first and then deletes the savegame.
		AnalyticsService.LoseGame (loseCondition.ToString(), game.Day, game.Cash, game.Pc.SumOfCharacteristics, game.Shop.BaseShop.Id, ShopManager.Instance.GetNumberOfItemsInInventory());
		if (!weeklyAchievementsUnlocked) 
		{
			AchievementService.UpdateWeeklyAchievements (game.InfiniteMode);
		}

		LeaderboardService.UpdateWeeklyLeaderboards (game.Day, game.InfiniteMode, game.GameStats.GetStats (GameStatType.EARNINGS).GameTotal,  
			game.GameStats.GetStats (GameStatType.ITEMS_SOLD_MAX_PRICE).WeeklyTotal, game.Pc.Nickname);

		MainGameDirector.Instance.GoToEndGameLose ();
		DeleteSaveGame ();
	}

	// Metodo che gestisce la situazione di inizio giornata, con le refresh degli impiegati, ecc.
	public void SetDailyEmployeeCallsAvailable()
	{
		//EXPERT SECTION
		int perDay = 0;
		// Daily expert calls are the sum over all expert employees, so no experts means zero
		// calls. Brainwash charges are summed the same way below.
		foreach(Employee e in ShopManager.Instance.GetEmployeeListByType(EmployeeType.EXPERT))
		{
			perDay += e.GetCallExpertPerDay ();
		}

		game.CallExpertAvailable = perDay;

		//BRAINWASH SECTION
		perDay = 0;
		foreach(Employee e in ShopManager.Instance.GetEmployeeListByType(EmployeeType.BRAINWASHER))
		{
			perDay += e.GetBrainwashPerDay ();
		}
		game.BrainwashAvailable = perDay;
	}

	public void ChangeReputation(int changeValue)
	{
		// Clamped to the reputation range, so a large change stops at the nearest bound.
		game.Reputation = Mathf.Clamp (game.Reputation + changeValue,
			PCReputationMethods.MINIMUM_REPUTATION_POINTS,
			PCReputationMethods.MAXIMUM_REPUTATION_POINTS);
	}

	//Metodi relativi alla gestione dei dati che devono essere conservati sulle mappe
	public void ResetEncounterValues()
	{
		// -1 marks that no encounter or dialogue is active.
		game.ActiveEncounterId = -1;
		game.ActiveDialogueId = -1;
	}

	public void SetEncounterValues(Encounter encounter)
	{
		game.ActiveEncounterId = encounter.Id;
		SetActiveDialogue(encounter.GetStartingDialogue().Id);
		// The encounter is recorded as completed as soon as it starts; ResetEncounter removes that
		// record.
		game.AddCompletedEncounter(game.ActiveEncounterId);
	}

	public void SetActiveDialogue(int dialogueId)
	{
		game.ActiveDialogueId = dialogueId;
	}

	public void ConsumeBrainwash()
	{
		// Uses a charge and counts a completed brainwasher task only when a charge remains;
		// otherwise it only logs.
		if(game.BrainwashAvailable > 0)
		{
			game.BrainwashAvailable--;
			game.GameStats.IncrementEmployeeCompletedTask (EmployeeType.BRAINWASHER);
		}
		else
		{
			Debug.Log("Carica brainwasher non disponibile!");
		}
	}

	public void ResetEncounter(int encounterId)
	{
		game.RemoveCompletedEncounter (encounterId);
	}

	//Metodo che vuole riunire la gestione degli errori e far si che il report sia uguale per tutte le casistiche
	public static void PrintErrorWindow (string message, string analyticsCode)
	{
		GameObject gameObject;
		gameObject = Instantiate (AssetBundleManager.Instance.GetGenericBigWindow ());
		// Logged as an error, which ExceptionManager, when present, also writes to its log file.
		// The message is then sent to analytics under the given code and shown in a big generic
		// window with a fixed title.
		Debug.LogError (message);
		AnalyticsService.ReportError (analyticsCode, message);
		gameObject.GetComponent<GenericWindow> ().PrintOnWindow ("- ERROR -", message, false, false);
	}
}
