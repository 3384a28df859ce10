/*
 * Sends gameplay, ad, social and error events to Firebase Analytics. Every public method first
 * calls AreAnalyticsToBePosted, builds a Parameter array, and logs one named event. The gate
 * blocks sending in the editor and whenever the stored consent is unset or false. Free-text values
 * that can be long, the error message and the outcome name, are cut to MAXIMUM_CHARS_PER_VALUE
 * characters by GetMaximumLengthString first.
 */
using System;

using Firebase.Analytics;
using UnityEngine;

public class AnalyticsService {

	/// <summary>
	/// Character cap applied by GetMaximumLengthString to free-text parameter values.
	/// </summary>
	private const int MAXIMUM_CHARS_PER_VALUE = 36;

	private const int LOWEST_AGE_FOR_ANALYTICS_CONSENT = 16;

	public enum SocialType {FB, SITE, TWITTER, ROADMAP, PRIVACY, SHARE_GAME, SHARE_DEAL, STEAM_DEV};
	/// <summary>
	/// Values of this enum are sent through ToString as the "type" parameter, so renaming a member
	/// changes the reported string.
	/// </summary>
	public enum AdType { I_BUY_SHOP, I_END_DAY, R_ARTICLE, R_ARTICLE_2, R_AUCTION_BUY, R_AUCTION_BUY_2, R_AUCTION_SELL, R_AUCTION_SELL_2};
	/// <summary>
	/// OptionsService.AnalyticsConsent is a nullable flag. Both null and false block posting, so
	/// only an explicit true lets events through outside the editor.
	/// </summary>
	private static bool AreAnalyticsToBePosted()
	{
		if (Application.isEditor) {
			return false;
		}
		if (OptionsService.AnalyticsConsent == null || OptionsService.AnalyticsConsent == false) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// timePlayed is rounded up with CeilToInt, so 12.2 is sent as 13.
	/// </summary>
	public static void WinGame(string victoryType, int day, int cash, int sumOfSkills, int shopId, int totalInvItems, float timePlayed)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("victoryType", victoryType),
			new Parameter("day", day),
			new Parameter("cash", cash),
			new Parameter("sumOfSkills", sumOfSkills),
			new Parameter("shopId", shopId),
			new Parameter("totalInvItems", totalInvItems),
			new Parameter("timePlayed", Mathf.CeilToInt(timePlayed))
		};
		FirebaseAnalytics.LogEvent("WIN_GAME", AAParameters);
	}

	public static void LoseGame(string loseType, int day, int cash, int sumOfSkills, int shopId, int totalInvItems)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("loseType", loseType),
			new Parameter("day", day),
			new Parameter("cash", cash),
			new Parameter("sumOfSkills", sumOfSkills),
			new Parameter("shopId", shopId),
			new Parameter("totalInvItems", totalInvItems)
		};
		FirebaseAnalytics.LogEvent("LOSE_GAME", AAParameters);
	}

	public static void ReportError(string errorType, string errorMessage)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}

		// Both the type and the message must be non-empty. Otherwise the error is only logged
		// locally and no event is sent.
		if (String.IsNullOrEmpty(errorType) || String.IsNullOrEmpty(errorMessage)) {
			Debug.Log("Null information for logging error");
			return;
		}

		Parameter[] AAParameters = {
			new Parameter("errorType", errorType),
			new Parameter("errorMessage", GetMaximumLengthString(errorMessage))
		};
		FirebaseAnalytics.LogEvent("ERROR", AAParameters);
	}

	
	public static void StartNewGame()
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}

		FirebaseAnalytics.LogEvent("NEW_GAME");
	}

	public static void DayStarted(int day, bool infiniteMode, int cash, int totalInvItems, int totalItemsSold, int totalItemsBought, float timePlayed)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		// Only milestone days produce an event, named by appending the day. For example, day 57
		// sends "DAY_57", while day 58 matches no step and returns without sending anything.
		int[] STEPS_TO_TRACK = new int[] {1, 15, 29, 57, 113, 225, 500, 1000, 2000};
		string eventName = "DAY_";
		if (day == STEPS_TO_TRACK[0]) {
			eventName += STEPS_TO_TRACK[0];
		}
		else if (day == STEPS_TO_TRACK[1]) {
			eventName += STEPS_TO_TRACK[1];
		}
		else if (day == STEPS_TO_TRACK[2]) {
			eventName += STEPS_TO_TRACK[2];
		}
		else if (day == STEPS_TO_TRACK[3]) {
			eventName += STEPS_TO_TRACK[3];
		}
		else if (day == STEPS_TO_TRACK[4]) {
			eventName += STEPS_TO_TRACK[4];
		}
		else if (day == STEPS_TO_TRACK[5]) {
			eventName += STEPS_TO_TRACK[5];
		}
		else if (day == STEPS_TO_TRACK[6]) {
			eventName += STEPS_TO_TRACK[6];
		}
		else if (day == STEPS_TO_TRACK[7]) {
			eventName += STEPS_TO_TRACK[7];
		}
		else if (day == STEPS_TO_TRACK[8]) {
			eventName += STEPS_TO_TRACK[8];
		}
		else {
			return;
		}
		
		// Rounding up timePlayed here matches WinGame, so both events report whole units in the
		// same way.
		Parameter[] AAParameters = {
			new Parameter("day", day),
			new Parameter("infiniteMode", Utils.BoolToString(infiniteMode)),
			new Parameter("cash", cash),
			new Parameter("totalInvItems", totalInvItems),
			new Parameter("totalItemsSold", totalItemsSold),
			new Parameter("totalItemsBought", totalItemsBought),
			new Parameter("timePlayed", Mathf.CeilToInt(timePlayed))
		};
		FirebaseAnalytics.LogEvent(eventName, AAParameters);
	}


	public static void AdNotShown(AdType type, bool adsInitialized, bool adMobReady, bool internetAvailable)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("type", type.ToString()),
			new Parameter("adsInitialized", Utils.BoolToString(adsInitialized)),
			new Parameter("adMobReady", Utils.BoolToString(adMobReady))
		};
		// Connectivity selects the event name, AD_MISS or AD_MISS_OFFLINE, instead of being sent
		// as a parameter.
		FirebaseAnalytics.LogEvent(internetAvailable ? "AD_MISS" : "AD_MISS_OFFLINE", AAParameters);
	}

	public static void AdShown(AdType type)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("type", type.ToString())
		};
		FirebaseAnalytics.LogEvent("AD_SHOWN", AAParameters);
	}

	public static void PreFailHelp(int day, int cash, int totalInvItems, int totalItemsSold, int totalItemsBought)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("day", day),
			new Parameter("cash", cash),
			new Parameter("totalInvItems", totalInvItems),
			new Parameter("totalItemsSold", totalItemsSold),
			new Parameter("totalItemsBought", totalItemsBought)
		};
		FirebaseAnalytics.LogEvent("PREFAIL_HELP", AAParameters);
	}

	public static void LevelUp(int day, PCLevel level)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		// Uses Firebase's predefined level-up event and level parameter, with the enum cast to
		// long for the numeric parameter.
		Parameter[] AAParameters = {
			new Parameter("day", day),
			new Parameter(FirebaseAnalytics.ParameterLevel, (long)level)
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, AAParameters);
	}
	
	public static void GoPremium(string medium)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		// A null or empty medium is sent as the literal text "null", so the parameter always
		// carries a value.
		Parameter[] AAParameters = {
			new Parameter("medium", (!String.IsNullOrEmpty(medium) ? medium : "null"))
		};
		FirebaseAnalytics.LogEvent("GO_PREMIUM", AAParameters);
	}
	
	public static void SocialIconClicked(SocialType type)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}

		// One parameter for each SocialType, set to 1 for the clicked type and 0 for the rest, so
		// every GO_SOCIAL event carries all eight flags.
		Parameter[] AAParameters = {
			new Parameter(SocialType.FB.ToString(), (type == SocialType.FB ? 1 : 0)),
			new Parameter(SocialType.SITE.ToString(), (type == SocialType.SITE ? 1 : 0)),
			new Parameter(SocialType.TWITTER.ToString(), (type == SocialType.TWITTER ? 1 : 0)),
			new Parameter(SocialType.ROADMAP.ToString(), (type == SocialType.ROADMAP ? 1 : 0)),
			new Parameter(SocialType.PRIVACY.ToString(), (type == SocialType.PRIVACY ? 1 : 0)),
			new Parameter(SocialType.SHARE_DEAL.ToString(), (type == SocialType.SHARE_DEAL ? 1 : 0)),
			new Parameter(SocialType.SHARE_GAME.ToString(), (type == SocialType.SHARE_GAME ? 1 : 0)),
			new Parameter(SocialType.STEAM_DEV.ToString(), (type == SocialType.STEAM_DEV ? 1 : 0))
		};
		FirebaseAnalytics.LogEvent("GO_SOCIAL", AAParameters);
	}

	public static void Outcome(string outcome, int day, int cash, int totalInvItems)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		// The outcome name is truncated, so two names sharing their first 36 characters are
		// reported the same.
		Parameter[] AAParameters = {
			new Parameter("outcome", GetMaximumLengthString(outcome)),
			new Parameter("day", day),
			new Parameter("cash", cash),
			new Parameter("totalInvItems", totalInvItems),
		};
		FirebaseAnalytics.LogEvent("OUTCOME", AAParameters);
	}

	public static void AvailableEncounters(int numberAvailable)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("numberAvailable", numberAvailable)
		};
		FirebaseAnalytics.LogEvent("ENCOUNTERS_AVAIL", AAParameters);
	}

	public static void OnlyOneAvailableEncounter(int day, int id)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("day", day),
			new Parameter("id", id)
		};
		FirebaseAnalytics.LogEvent("ENCOUNTERS_AVAIL_ONLY1", AAParameters);
	}

	public static void NoAvailableEncounters(int day)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("day", day)
		};
		FirebaseAnalytics.LogEvent("ENCOUNTERS_AVAIL_NONE", AAParameters);
	}

	public static void AuctionBuyStartSession()
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		FirebaseAnalytics.LogEvent("AUCTIONB_SESSION");
	}

	public static void AuctionSellStartSession()
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		FirebaseAnalytics.LogEvent("AUCTIONS_SESSION");
	}

	public static void AuctionBuyStartSingle()
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		FirebaseAnalytics.LogEvent("AUCTIONB_SINGLE");
	}

	public static void AuctionBuyStartStorage()
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		FirebaseAnalytics.LogEvent("AUCTIONB_STORAGE");
	}

	public static void AuctionBuyWin(int percentageOfFinalPrice)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("percentageOfFinalPrice", percentageOfFinalPrice)
		};
		FirebaseAnalytics.LogEvent("AUCTIONB_BOUGHT", AAParameters);
	}

	public static void StorageAuctionBuyWin(int percentageOfFinalPrice)
	{
		if (!AreAnalyticsToBePosted()) {
			return;
		}
		
		Parameter[] AAParameters = {
			new Parameter("percentageOfFinalPrice", percentageOfFinalPrice)
		};
		FirebaseAnalytics.LogEvent("AUCTIONB_STORAGE_BOUGHT", AAParameters);
	}

	/// <summary>
	/// Null or empty input is returned unchanged. A 50-character value comes back as its first 36
	/// characters.
	/// </summary>
	private static string GetMaximumLengthString(string value)
	{
		if (String.IsNullOrEmpty(value) || value.Length <= MAXIMUM_CHARS_PER_VALUE) {
			return value;
		}
		return value.Substring(0, MAXIMUM_CHARS_PER_VALUE);
	}

}
