/*
 * Turns game progress into Steam achievements and stats. Each of the three public Update methods
 * first passes the gate in AreAchievementsToBeUnlocked, then does one of three things. The daily
 * one compares current game values and encounter outcomes with per-achievement thresholds. The
 * weekly one adds weekly totals to Steam stats. The end-of-game one unlocks a win achievement and
 * bumps the games-won stat. Each finishes with StoreStats so the values set during the call are
 * sent to Steam. Achievement ids are grouped into arrays that the helpers receive by reference,
 * and the game object keeps a local record of unlocked ids so that repeat checks can skip Steam
 * calls.
 */
using System;
using System.Collections.Generic;

public static class AchievementService {
	private const string GPGS_DAYS_1_ACHIEVEMENT_ID = "YOUR_DAYS_1_ACHIEVEMENT_ID";
	private const string GPGS_DAYS_2_ACHIEVEMENT_ID = "YOUR_DAYS_2_ACHIEVEMENT_ID";
	private const string GPGS_DAYS_3_ACHIEVEMENT_ID = "YOUR_DAYS_3_ACHIEVEMENT_ID";
	private const string GPGS_EARNINGS_1_ACHIEVEMENT_ID = "YOUR_EARNINGS_1_ACHIEVEMENT_ID";
	private const string GPGS_EARNINGS_2_ACHIEVEMENT_ID = "YOUR_EARNINGS_2_ACHIEVEMENT_ID";
	private const string GPGS_EARNINGS_3_ACHIEVEMENT_ID = "YOUR_EARNINGS_3_ACHIEVEMENT_ID";
	private const string GPGS_LEVEL_1_ACHIEVEMENT_ID = "YOUR_LEVEL_1_ACHIEVEMENT_ID";
	private const string GPGS_LEVEL_2_ACHIEVEMENT_ID = "YOUR_LEVEL_2_ACHIEVEMENT_ID";
	private const string GPGS_LEVEL_3_ACHIEVEMENT_ID = "YOUR_LEVEL_3_ACHIEVEMENT_ID";
	private const string GPGS_LEVEL_4_ACHIEVEMENT_ID = "YOUR_LEVEL_4_ACHIEVEMENT_ID";
	private const string GPGS_REPUTATION_1_ACHIEVEMENT_ID = "YOUR_REPUTATION_1_ACHIEVEMENT_ID";
	private const string GPGS_REPUTATION_2_ACHIEVEMENT_ID = "YOUR_REPUTATION_2_ACHIEVEMENT_ID";
	private const string GPGS_SHOP_1_ACHIEVEMENT_ID = "YOUR_SHOP_1_ACHIEVEMENT_ID";
	private const string GPGS_SHOP_2_ACHIEVEMENT_ID = "YOUR_SHOP_2_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_SOLD_MAX_PRICE_1_ACHIEVEMENT_ID = "YOUR_ITEM_SOLD_MAX_PRICE_1_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_SOLD_MAX_PRICE_2_ACHIEVEMENT_ID = "YOUR_ITEM_SOLD_MAX_PRICE_2_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_SOLD_MAX_PRICE_3_ACHIEVEMENT_ID = "YOUR_ITEM_SOLD_MAX_PRICE_3_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_BOUGHT_MAX_PRICE_1_ACHIEVEMENT_ID = "YOUR_ITEM_BOUGHT_MAX_PRICE_1_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_BOUGHT_MAX_PRICE_2_ACHIEVEMENT_ID = "YOUR_ITEM_BOUGHT_MAX_PRICE_2_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_BOUGHT_MAX_PRICE_3_ACHIEVEMENT_ID = "YOUR_ITEM_BOUGHT_MAX_PRICE_3_ACHIEVEMENT_ID";
	private const string GPGS_POLICE3_LAWYER_ACHIEVEMENT_ID = "YOUR_POLICE3_LAWYER_ACHIEVEMENT_ID";
	private const string GPGS_POLICE4_OK_ACHIEVEMENT_ID = "YOUR_POLICE4_OK_ACHIEVEMENT_ID";
	private const string GPGS_POLICE_FAKE_AGREEMENT_ACHIEVEMENT_ID = "YOUR_POLICE_FAKE_AGREEMENT_ACHIEVEMENT_ID";
	private const string GPGS_FIGHT_DA_BOSS_ACHIEVEMENT_ID = "YOUR_FIGHT_DA_BOSS_ACHIEVEMENT_ID";
	private const string GPGS_BOSS_IN_JAIL_ACHIEVEMENT_ID = "YOUR_BOSS_IN_JAIL_ACHIEVEMENT_ID";
	private const string GPGS_BOSS_NO_MORE_IN_JAIL_ACHIEVEMENT_ID = "YOUR_BOSS_NO_MORE_IN_JAIL_ACHIEVEMENT_ID";
	private const string GPGS_MAFIA_FAKE_TRAFFIC_ACHIEVEMENT_ID = "YOUR_MAFIA_FAKE_TRAFFIC_ACHIEVEMENT_ID";
	private const string GPGS_POLICE_PROTECTION_ACHIEVEMENT_ID = "YOUR_POLICE_PROTECTION_ACHIEVEMENT_ID";
	private const string GPGS_RANDAL_LEVEL2_PRIZE_ACHIEVEMENT_ID = "YOUR_RANDAL_LEVEL2_PRIZE_ACHIEVEMENT_ID";
	private const string GPGS_RANDAL_TURRETS_INSTALLED_ACHIEVEMENT_ID = "YOUR_RANDAL_TURRETS_INSTALLED_ACHIEVEMENT_ID";
	private const string GPGS_RANDAL_LEVEL9_PRIZE_ACHIEVEMENT_ID = "YOUR_RANDAL_LEVEL9_PRIZE_ACHIEVEMENT_ID";
	private const string GPGS_POLICE_PATROL_OK_ACHIEVEMENT_ID = "YOUR_POLICE_PATROL_OK_ACHIEVEMENT_ID";
	private const string GPGS_CUSTOMERS_1_ACHIEVEMENT_ID = "YOUR_CUSTOMERS_1_ACHIEVEMENT_ID";
	private const string GPGS_CUSTOMERS_2_ACHIEVEMENT_ID = "YOUR_CUSTOMERS_2_ACHIEVEMENT_ID";
	private const string GPGS_CUSTOMERS_3_ACHIEVEMENT_ID = "YOUR_CUSTOMERS_3_ACHIEVEMENT_ID";
	private const string GPGS_CUSTOMERS_4_ACHIEVEMENT_ID = "YOUR_CUSTOMERS_4_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_SOLD_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID = "YOUR_ITEM_SOLD_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_SOLD_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID = "YOUR_ITEM_SOLD_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_BOUGHT_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID = "YOUR_ITEM_BOUGHT_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID";
	private const string GPGS_ITEM_BOUGHT_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID = "YOUR_ITEM_BOUGHT_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID";
	private const string GPGS_WIN_GAME_1_ACHIEVEMENT_ID = "YOUR_WIN_GAME_1_ACHIEVEMENT_ID";
	private const string GPGS_WIN_GAME_2_ACHIEVEMENT_ID = "YOUR_WIN_GAME_2_ACHIEVEMENT_ID";
	private const string GPGS_WIN_BY_DAYS_ACHIEVEMENT_ID = "YOUR_WIN_BY_DAYS_ACHIEVEMENT_ID";
	private const string GPGS_WIN_BY_CASH_ACHIEVEMENT_ID = "YOUR_WIN_BY_CASH_ACHIEVEMENT_ID";
	private const string GPGS_WIN_BY_LEVEL_ACHIEVEMENT_ID = "YOUR_WIN_BY_LEVEL_ACHIEVEMENT_ID";

	/// <summary>
	/// Each completion list is checked against a single game value, and every entry is tested on
	/// its own, so the order of ids inside a list does not change which ones unlock.
	/// </summary>
	private static string[] DAYS_COMPLETION_ACHIEVEMENT_LIST = {GPGS_DAYS_1_ACHIEVEMENT_ID, GPGS_DAYS_2_ACHIEVEMENT_ID, GPGS_DAYS_3_ACHIEVEMENT_ID};
	private static string[] EARNINGS_COMPLETION_ACHIEVEMENT_LIST = {GPGS_EARNINGS_1_ACHIEVEMENT_ID, GPGS_EARNINGS_2_ACHIEVEMENT_ID, GPGS_EARNINGS_3_ACHIEVEMENT_ID};
	private static string[] LEVEL_COMPLETION_ACHIEVEMENT_LIST = {GPGS_LEVEL_1_ACHIEVEMENT_ID, GPGS_LEVEL_2_ACHIEVEMENT_ID, GPGS_LEVEL_3_ACHIEVEMENT_ID, GPGS_LEVEL_4_ACHIEVEMENT_ID};
	private static string[] REPUTATION_COMPLETION_ACHIEVEMENT_LIST = {GPGS_REPUTATION_1_ACHIEVEMENT_ID, GPGS_REPUTATION_2_ACHIEVEMENT_ID};
	private static string[] SHOP_COMPLETION_ACHIEVEMENT_LIST = {GPGS_SHOP_1_ACHIEVEMENT_ID, GPGS_SHOP_2_ACHIEVEMENT_ID};
	private static string[] ITEM_SOLD_MAX_PRICE_COMPLETION_ACHIEVEMENT_LIST = {GPGS_ITEM_SOLD_MAX_PRICE_1_ACHIEVEMENT_ID, GPGS_ITEM_SOLD_MAX_PRICE_2_ACHIEVEMENT_ID, GPGS_ITEM_SOLD_MAX_PRICE_3_ACHIEVEMENT_ID};
	private static string[] ITEM_BOUGHT_MAX_PRICE_COMPLETION_ACHIEVEMENT_LIST = {GPGS_ITEM_BOUGHT_MAX_PRICE_1_ACHIEVEMENT_ID, GPGS_ITEM_BOUGHT_MAX_PRICE_2_ACHIEVEMENT_ID, GPGS_ITEM_BOUGHT_MAX_PRICE_3_ACHIEVEMENT_ID};
	/// <summary>
	/// Every id here must have a case in GetOutcomeValueForEncounterCompletionAchievement, or the
	/// daily check throws as soon as the game has any encounter outcomes.
	/// </summary>
	private static string[] ENCOUNTER_COMPLETION_ACHIEVEMENT_LIST = {GPGS_POLICE3_LAWYER_ACHIEVEMENT_ID, GPGS_POLICE4_OK_ACHIEVEMENT_ID, GPGS_POLICE_FAKE_AGREEMENT_ACHIEVEMENT_ID, GPGS_FIGHT_DA_BOSS_ACHIEVEMENT_ID, GPGS_BOSS_IN_JAIL_ACHIEVEMENT_ID, GPGS_BOSS_NO_MORE_IN_JAIL_ACHIEVEMENT_ID, GPGS_MAFIA_FAKE_TRAFFIC_ACHIEVEMENT_ID, GPGS_POLICE_PROTECTION_ACHIEVEMENT_ID, GPGS_RANDAL_LEVEL2_PRIZE_ACHIEVEMENT_ID, GPGS_RANDAL_TURRETS_INSTALLED_ACHIEVEMENT_ID, GPGS_RANDAL_LEVEL9_PRIZE_ACHIEVEMENT_ID, GPGS_POLICE_PATROL_OK_ACHIEVEMENT_ID };
	/// <summary>
	/// Incremental lists are identified by reference in GetSteamStatsNameForIncrementalAchievement,
	/// so a new list needs its own branch there and a matching Steam stat name below.
	/// </summary>
	private static string[] CUSTOMERS_INCREMENTAL_ACHIEVEMENT_LIST = {GPGS_CUSTOMERS_1_ACHIEVEMENT_ID, GPGS_CUSTOMERS_2_ACHIEVEMENT_ID, GPGS_CUSTOMERS_3_ACHIEVEMENT_ID, GPGS_CUSTOMERS_4_ACHIEVEMENT_ID};
	private static string[] ITEM_SOLD_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST = {GPGS_ITEM_SOLD_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID, GPGS_ITEM_SOLD_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID};
	private static string[] ITEM_BOUGHT_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST = {GPGS_ITEM_BOUGHT_FAKE_IDENTIFIED_1_ACHIEVEMENT_ID, GPGS_ITEM_BOUGHT_FAKE_IDENTIFIED_2_ACHIEVEMENT_ID};
	private static string[] WIN_GAME_INCREMENTAL_ACHIEVEMENT_LIST = {GPGS_WIN_GAME_1_ACHIEVEMENT_ID, GPGS_WIN_GAME_2_ACHIEVEMENT_ID};
	
	/// <summary>
	/// One Steam stat name per incremental list; these strings are what GetStat and SetStat read
	/// and write.
	/// </summary>
	private const string CUSTOMERS_INCREMENTAL_ACHIEVEMENT_STEAM_STAT = "CUSTOMERS";
	private const string ITEM_SOLD_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_STEAM_STAT = "ITEMS_SOLD_FAKE_IDENTIFIED";
	private const string ITEM_BOUGHT_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_STEAM_STAT = "ITEMS_BOUGHT_FAKE_IDENTIFIED";
	private const string WIN_GAME_INCREMENTAL_ACHIEVEMENT_STEAM_STAT = "GAMES_WON";

	private const string IOS_ACHIEVEMENT_PREFIX = "grp.";

	/// <summary>
	/// The null check on GameServicesManager.Instance comes before the Authenticated check, so a
	/// missing manager returns false instead of throwing. Infinite mode also returns false, so no
	/// achievement work happens in that mode.
	/// </summary>
	private static bool AreAchievementsToBeUnlocked(bool infiniteMode)
	{
		if (GameServicesManager.Instance == null || !GameServicesManager.Instance.Authenticated) {
			return false;
		}
		if (infiniteMode) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Checks every threshold-based list and the encounter outcomes against the game's current
	/// totals. For example, on day 30 the days list unlocks the 7 and 28 thresholds but not 364.
	/// </summary>
	public static void UpdateDailyAchievements(bool infiniteMode)
	{
		if (!AreAchievementsToBeUnlocked(infiniteMode)) {
			return;
		}
		
		CheckCompletionAchievementList(DAYS_COMPLETION_ACHIEVEMENT_LIST, GameManager.Instance.Game.Day);
		CheckCompletionAchievementList(EARNINGS_COMPLETION_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.EARNINGS).GameTotal);
		// Level is cast to int so it can be compared with the PCLevel values returned as
		// thresholds.
		CheckCompletionAchievementList(LEVEL_COMPLETION_ACHIEVEMENT_LIST, (int) GameManager.Instance.Game.Level);
		// Reputation uses an exact match, so only the achievement whose threshold equals the
		// current reputation level unlocks on this call. A level above both thresholds unlocks
		// neither.
		CheckCompletionAchievementList(REPUTATION_COMPLETION_ACHIEVEMENT_LIST, (int) GameManager.Instance.Game.ReputationLevel, true);
		// The shop id is compared as a threshold: shop id 16 unlocks both the 2 and the 16
		// achievements, and shop id 5 unlocks only the first.
		CheckCompletionAchievementList(SHOP_COMPLETION_ACHIEVEMENT_LIST, GameManager.Instance.Game.Shop.BaseShop.Id);
		CheckCompletionAchievementList(ITEM_SOLD_MAX_PRICE_COMPLETION_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_SOLD_MAX_PRICE).GameTotal);
		CheckCompletionAchievementList(ITEM_BOUGHT_MAX_PRICE_COMPLETION_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_BOUGHT_MAX_PRICE).GameTotal);

		// Encounter achievements depend on whether an outcome is present in the game's list, not
		// on a count.
		CheckCompletionEncounterAchievementList(GameManager.Instance.Game.EncounterOutcomeList);
		
		// Committing once after all checks sends every SetAchievement from this call together.
		Steamworks.SteamUserStats.StoreStats();
	}

	/// <summary>
	/// Adds this week's totals to the running Steam stats. A category with a weekly total of zero
	/// or less is skipped by the guard in IncrementIncrementalAchievementList.
	/// </summary>
	public static void UpdateWeeklyAchievements(bool infiniteMode)
	{
		if (!AreAchievementsToBeUnlocked(infiniteMode)) {
			return;
		}
		
		IncrementIncrementalAchievementList(CUSTOMERS_INCREMENTAL_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.CUSTOMERS).WeeklyTotal);
		IncrementIncrementalAchievementList(ITEM_SOLD_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_SOLD_FAKE_IDENTIFIED).WeeklyTotal);
		IncrementIncrementalAchievementList(ITEM_BOUGHT_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST, GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_BOUGHT_FAKE_IDENTIFIED).WeeklyTotal);
		
		Steamworks.SteamUserStats.StoreStats();
	}

	/// <summary>
	/// Reads InfiniteMode from the game itself rather than taking it as a parameter.
	/// </summary>
	public static void UpdateEndGameAchievements(WinCondition winCondition)
	{
		if (!AreAchievementsToBeUnlocked(GameManager.Instance.Game.InfiniteMode)) {
			return;
		}
		
		UnlockWinGameAchievement(winCondition);
		
		Steamworks.SteamUserStats.StoreStats();
	}
	
	/// <summary>
	/// Unlocks the achievement for the matching win condition and asks to reveal the other two,
	/// then adds one to the games-won stat. Reveal only logs on this path, so in practice just the
	/// unlock and the increment reach Steam. An unknown condition throws before the increment, so
	/// no games-won count is added for it.
	/// </summary>
	private static void UnlockWinGameAchievement(WinCondition winCondition)
	{
		switch (winCondition) {
		case WinCondition.DAYS:		UnlockCompletionAchievement(GPGS_WIN_BY_DAYS_ACHIEVEMENT_ID); 
			RevealCompletionAchievement(GPGS_WIN_BY_CASH_ACHIEVEMENT_ID);
			RevealCompletionAchievement(GPGS_WIN_BY_LEVEL_ACHIEVEMENT_ID);
			break;
		case WinCondition.CASH:		UnlockCompletionAchievement(GPGS_WIN_BY_CASH_ACHIEVEMENT_ID); 
			RevealCompletionAchievement(GPGS_WIN_BY_DAYS_ACHIEVEMENT_ID);
			RevealCompletionAchievement(GPGS_WIN_BY_LEVEL_ACHIEVEMENT_ID);
			break;
		case WinCondition.LEVEL:	UnlockCompletionAchievement(GPGS_WIN_BY_LEVEL_ACHIEVEMENT_ID); 
			RevealCompletionAchievement(GPGS_WIN_BY_DAYS_ACHIEVEMENT_ID);
			RevealCompletionAchievement(GPGS_WIN_BY_CASH_ACHIEVEMENT_ID);
			break;
		default:					throw new UnityEngine.UnityException("No end game achievement for winCondition: " + winCondition);
		}
		
		IncrementIncrementalAchievementList(WIN_GAME_INCREMENTAL_ACHIEVEMENT_LIST, 1);
	}
	
	/// <summary>
	/// With exactValue false, an id unlocks when currentValue reaches its threshold. With
	/// exactValue true, it unlocks only on equality. Either way, an id without a threshold case
	/// throws from GetThresholdValueForCompletionAchievement.
	/// </summary>
	private static void CheckCompletionAchievementList(string[] achievementIdList, int currentValue, bool exactValue = false)
	{
		if (!exactValue) {
			foreach (string id in achievementIdList) {
				if (currentValue >= GetThresholdValueForCompletionAchievement(id)) {
					UnlockCompletionAchievement(id);
				}
			}
		}
		else {
			foreach (string id in achievementIdList) {
				if (currentValue == GetThresholdValueForCompletionAchievement(id)) {
					UnlockCompletionAchievement(id);
				}
			}
		}
	}
	
	/// <summary>
	/// A null or empty outcome list returns before any lookup, so the outcome mapping is not
	/// consulted until the game has at least one outcome.
	/// </summary>
	private static void CheckCompletionEncounterAchievementList(List<EncounterOutcome> outcomeList)
	{
		if (outcomeList == null || outcomeList.Count == 0) {
			return;
		}

		foreach (string id in ENCOUNTER_COMPLETION_ACHIEVEMENT_LIST) {
			// Each achievement id is mapped to its outcome and tested for presence, so one pass
			// covers all twelve encounter achievements.
			if(outcomeList.Contains(GetOutcomeValueForEncounterCompletionAchievement(id))) {
				UnlockCompletionAchievement(id);
			}
		}
	}
	
	/// <summary>
	/// Works as read, add, write on a Steam stat. For example, a stored value of 40 plus a weekly
	/// increment of 12 sets the stat to 52. A non-positive increment returns before any Steam call.
	/// </summary>
	private static void IncrementIncrementalAchievementList(string[] achievementIdList, int increment)
	{
		if (increment <= 0) {
			return;
		}
		
		int oldValue = 0;
		Steamworks.SteamUserStats.GetStat(GetSteamStatsNameForIncrementalAchievement(achievementIdList), out oldValue);
		int newValue = oldValue + increment;
		// The stat name is looked up again for logging and for SetStat, and each lookup returns
		// the same constant for the same list.
		UnityEngine.Debug.Log("Incrementing " + GetSteamStatsNameForIncrementalAchievement(achievementIdList) + " SteamStat from " + oldValue + " to " + newValue);
		Steamworks.SteamUserStats.SetStat(GetSteamStatsNameForIncrementalAchievement(achievementIdList), newValue);
	}
	
	private static void UnlockCompletionAchievement(string achievementId)
	{
		UnlockOrRevealCompletionAchievement(achievementId, true);
	}

	private static void RevealCompletionAchievement(string achievementId)
	{
		UnlockOrRevealCompletionAchievement(achievementId, false);
	}
	
	/// <summary>
	/// First checks the game's local record of unlocked ids and returns if the id is there. A
	/// reveal request only logs and returns. For an unlock, it asks Steam whether the achievement
	/// is already achieved. If not, it sets the achievement without recording it locally. If it is
	/// already achieved, it records the id locally, so that later calls stop at the first check
	/// without querying Steam.
	/// </summary>
	private static void UnlockOrRevealCompletionAchievement(string achievementId, bool unlock)
	{
		if (GameManager.Instance.Game.IsAchievementUnlocked(achievementId)) {
			return;
		}
		
		if (!unlock) {
			UnityEngine.Debug.Log("Can't reveal " + achievementId + " on PC");
			return;
		}
		
		bool achieved = false;
		Steamworks.SteamUserStats.GetAchievement(achievementId, out achieved);
		
		if (!achieved) {
			Steamworks.SteamUserStats.SetAchievement(achievementId);
			UnityEngine.Debug.Log("Unlocked " + achievementId);
		}
		else {
			GameManager.Instance.Game.AddUnlockedAchievement(achievementId);
		}
	}

	/// <summary>
	/// Level and reputation thresholds are the int values of their enums, matching the casts made
	/// in UpdateDailyAchievements. Any id not listed throws, which covers the encounter and
	/// incremental ids.
	/// </summary>
	private static int GetThresholdValueForCompletionAchievement(string gpgId)
	{
		switch (gpgId) {
		case GPGS_DAYS_1_ACHIEVEMENT_ID:					return 7;
		case GPGS_DAYS_2_ACHIEVEMENT_ID:					return 28;
		case GPGS_DAYS_3_ACHIEVEMENT_ID:					return 364;
		case GPGS_EARNINGS_1_ACHIEVEMENT_ID:				return 9000;
		case GPGS_EARNINGS_2_ACHIEVEMENT_ID:				return 100000;
		case GPGS_EARNINGS_3_ACHIEVEMENT_ID:				return 1000000;
		case GPGS_LEVEL_1_ACHIEVEMENT_ID:					return (int) PCLevel.BUYER_LEV1;
		case GPGS_LEVEL_2_ACHIEVEMENT_ID:					return (int) PCLevel.BUYER_LEV2;
		case GPGS_LEVEL_3_ACHIEVEMENT_ID:					return (int) PCLevel.BUYER_LEV3;
		case GPGS_LEVEL_4_ACHIEVEMENT_ID:					return (int) PCLevel.BUYER_LEV4;
		case GPGS_REPUTATION_1_ACHIEVEMENT_ID:				return (int) PCReputationLevel.HONEST;
		case GPGS_REPUTATION_2_ACHIEVEMENT_ID:				return (int) PCReputationLevel.PROFESSIONAL;
		case GPGS_SHOP_1_ACHIEVEMENT_ID:					return 2;
		case GPGS_SHOP_2_ACHIEVEMENT_ID:					return 16;
		case GPGS_ITEM_SOLD_MAX_PRICE_1_ACHIEVEMENT_ID:		return 10000;
		case GPGS_ITEM_SOLD_MAX_PRICE_2_ACHIEVEMENT_ID:		return 100000;
		case GPGS_ITEM_SOLD_MAX_PRICE_3_ACHIEVEMENT_ID:		return 1000000;
		case GPGS_ITEM_BOUGHT_MAX_PRICE_1_ACHIEVEMENT_ID:	return 10000;
		case GPGS_ITEM_BOUGHT_MAX_PRICE_2_ACHIEVEMENT_ID:	return 100000;
		case GPGS_ITEM_BOUGHT_MAX_PRICE_3_ACHIEVEMENT_ID:	return 1000000;
		default:											throw new UnityEngine.UnityException("No threshold value for achievement id: " + gpgId);
		}
	}

	/// <summary>
	/// Maps each encounter achievement id to the EncounterOutcome whose presence unlocks it. Any id
	/// without a case throws.
	/// </summary>
	private static EncounterOutcome GetOutcomeValueForEncounterCompletionAchievement(string gpgId)
	{
		switch (gpgId) {
		case GPGS_POLICE3_LAWYER_ACHIEVEMENT_ID:				return EncounterOutcome.POLICE3_LAWYER;
		case GPGS_POLICE4_OK_ACHIEVEMENT_ID:					return EncounterOutcome.POLICE4_OK;
		case GPGS_POLICE_FAKE_AGREEMENT_ACHIEVEMENT_ID:			return EncounterOutcome.POLICE_FAKE_AGREEMENT_OK;
		case GPGS_FIGHT_DA_BOSS_ACHIEVEMENT_ID:					return EncounterOutcome.FIGHT_DA_BOSS;
		case GPGS_BOSS_IN_JAIL_ACHIEVEMENT_ID:					return EncounterOutcome.BOSS_IN_JAIL_DESCRIPTION;
		case GPGS_BOSS_NO_MORE_IN_JAIL_ACHIEVEMENT_ID:			return EncounterOutcome.BOSS_NO_MORE_IN_JAIL;
		case GPGS_MAFIA_FAKE_TRAFFIC_ACHIEVEMENT_ID:			return EncounterOutcome.MAFIA_FAKE_TRAFFIC_OK;
		case GPGS_POLICE_PROTECTION_ACHIEVEMENT_ID:				return EncounterOutcome.POLICE_PROTECTION_OK;
		case GPGS_RANDAL_TURRETS_INSTALLED_ACHIEVEMENT_ID:		return EncounterOutcome.RANDAL_TURRETS_INSTALLED;
		case GPGS_RANDAL_LEVEL9_PRIZE_ACHIEVEMENT_ID:			return EncounterOutcome.RANDAL_LEVEL9_PRIZE;
		case GPGS_POLICE_PATROL_OK_ACHIEVEMENT_ID:				return EncounterOutcome.POLICE_PATROL_OK;
		case GPGS_RANDAL_LEVEL2_PRIZE_ACHIEVEMENT_ID:			return EncounterOutcome.RANDAL_LEVEL2_PRIZE;
		default:												throw new UnityEngine.UnityException("No EncounterOutcome value for achievement id: " + gpgId);
		}
	}

	/// <summary>
	/// The == on arrays compares references, so only the static list fields themselves match. A new
	/// array holding the same ids would fall through to the exception.
	/// </summary>
	private static string GetSteamStatsNameForIncrementalAchievement(string[] incrementalAchievementIdList)
	{
		if (incrementalAchievementIdList == CUSTOMERS_INCREMENTAL_ACHIEVEMENT_LIST) {
			return CUSTOMERS_INCREMENTAL_ACHIEVEMENT_STEAM_STAT;
		}
		else if (incrementalAchievementIdList == ITEM_SOLD_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST) {
			return ITEM_SOLD_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_STEAM_STAT;
		}
		else if (incrementalAchievementIdList == ITEM_BOUGHT_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_LIST) {
			return ITEM_BOUGHT_FAKE_IDENTIFIED_INCREMENTAL_ACHIEVEMENT_STEAM_STAT;
		}
		else if (incrementalAchievementIdList == WIN_GAME_INCREMENTAL_ACHIEVEMENT_LIST) {
			return WIN_GAME_INCREMENTAL_ACHIEVEMENT_STEAM_STAT;
		}
		throw new UnityEngine.UnityException("Unknown incrementalAchievementIdList");
	}

}
