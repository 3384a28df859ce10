/*
 * Posts end-of-week and end-of-game scores to Steam leaderboards. Both public entry points first
 * require an authenticated GameServicesManager, a non-infinite game and a nickname that is not a
 * test nickname. A weekly update sends earnings to each earnings board whose day threshold has not
 * passed plus the best sale price, and a win sends the day count and the play time in
 * milliseconds. Each posted score maps its string id to a handle held by GameServicesManager,
 * uploads with the keep-best method and registers its completion on a per-board CallResult that
 * logs the outcome.
 */
using UnityEngine;
using Steamworks;

public static class LeaderboardService {
	private const string IOS_LEADERBOARDS_PREFIX = "grp.";

	//--------------------------------------------------------------------

	private const Steamworks.ELeaderboardUploadScoreMethod leaderboardPostingMethod = Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
	/// <summary>
	/// Each id here also needs a case in GetThresholdDaysForLeaderboards and
	/// GetSteamLeaderboardById, or posting throws.
	/// </summary>
	private static string[] EARNINGS_LEADERBOARDS_LIST = new string[]
	{
		"LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS",	//topGrossingDealers4WeeksLeaderboardId
		"LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS",	//topGrossingDealers16WeeksLeaderboardId
		"LEADERBOARD_ID_TOP_GROSSING_DEALERS",	//topGrossingDealersLeaderboardId
	};

	/// <summary>
	/// Nothing is posted when the services are missing or unauthenticated, in infinite mode, or for
	/// a test nickname.
	/// </summary>
	private static bool AreLeaderboardsToBePosted(bool infiniteMode, string nickName) {
		if (GameServicesManager.Instance == null || !GameServicesManager.Instance.Authenticated) {
			return false;
		}

		if (infiniteMode) {
			return false;
		} else if (Utils.IsTestNickname(nickName)) {
			Debug.Log("Test nick " + nickName + ", not posting leaderboards");
			return false;
		}

		return true;
	}

	//--------------------------------------------------------------------

	public static void UpdateWeeklyLeaderboards(int day, bool infiniteMode, int earnings, int maxPriceItemSold, string nickName) {
		if (!AreLeaderboardsToBePosted(infiniteMode, nickName)) {
			return;
		}

		UpdateEarningsLeaderboards(day, earnings);
		UpdateBestItemSoldLeaderboard(maxPriceItemSold);
	}

	public static void UpdateWinGameLeaderboards(int day, float timePlayedInSeconds, bool infiniteMode, string nickName) {
		if (!AreLeaderboardsToBePosted(infiniteMode, nickName)) {
			return;
		}

		UpdateQuickestToWinLeaderboards(day, timePlayedInSeconds);
	}

	/// <summary>
	/// A board receives earnings only while day is at or below its threshold: on day 20 all three
	/// get it, on day 50 only the 16-week (112 days) and all-time boards, on day 200 only the
	/// all-time one.
	/// </summary>
	private static void UpdateEarningsLeaderboards(int day, int earnings) {
		for (int i = 0; i < EARNINGS_LEADERBOARDS_LIST.Length; i++) {
			string leaderboardId = EARNINGS_LEADERBOARDS_LIST[i];

			if (day <= GetThresholdDaysForLeaderboards(leaderboardId)) {
				PostLeaderboardScore(leaderboardId, earnings);
			}
		}
	}

	private static void UpdateBestItemSoldLeaderboard(int maxPriceItemSold) {
		PostLeaderboardScore("LEADERBOARD_ID_TOP_GROSSING_ITEM", maxPriceItemSold); // topGrossingItemLeaderboardId
	}

	private static void UpdateQuickestToWinLeaderboards(int days, float timePlayedInSeconds) {
		PostLeaderboardScore("LEADERBOARD_ID_QUICKEST_TO_WIN_DAYS", days); // topDealersQuickestToWinDaysLeaderboard
		// Play time is sent in whole milliseconds: 3600.5 seconds becomes 3600500.
		PostLeaderboardScore("LEADERBOARD_ID_QUICKEST_TO_WIN_TIME_PLAYED", Mathf.RoundToInt(timePlayedInSeconds * 1000)); // topDealersQuickestToWinTimePlayedLeaderboard
	}

	//------------------------------------------

	private static void PostLeaderboardScore(string leaderboardId, int leaderboardValue) {
		// Zero or negative scores are dropped before any Steam call, so a week with no earnings or
		// no sale posts nothing for that board.
		if (leaderboardValue <= 0) {
			Debug.Log("Value " + leaderboardValue + " not positive, not posting leaderboards");
			return;
		}

		// An id without a handle throws here, before anything is uploaded.
		var steamLeaderboard = GetSteamLeaderboardById(leaderboardId);

		Debug.Log("Uploading score (" + leaderboardValue + ") to Steam leaderboard (" + leaderboardId + ")");

		// upload score
		SteamAPICall_t handle = Steamworks.SteamUserStats.UploadLeaderboardScore(steamLeaderboard, leaderboardPostingMethod, leaderboardValue, null, 0);

		// Keep-best makes Steam keep the higher of the stored and new score. Each board has its
		// own CallResult because Set on one instance replaces its pending call, so uploads to
		// several boards in one update can each report back.
		switch (leaderboardId) {
			case "LEADERBOARD_ID_TOP_GROSSING_ITEM": // topGrossingItemLeaderboardId
				leaderboardTopGrossingItemUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS": // topGrossingDealersLeaderboardId
				leaderboardTopGrossingDealersUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS": // topGrossingDealers4WeeksLeaderboardId
				leaderboardTopGrossingDealers4WeeksUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS": // topGrossingDealers16WeeksLeaderboardId
				leaderboardTopGrossingDealers16WeeksUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			case "LEADERBOARD_ID_QUICKEST_TO_WIN_DAYS": // topQuickestDealersToWinDaysLeaderboardId
				leaderboardTopQuickestDealersToWinDaysUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			case "LEADERBOARD_ID_QUICKEST_TO_WIN_TIME_PLAYED": // topQuickestDealersToWinTimePlayedLeaderboardId
				leaderboardTopQuickestDealersToWinTimePlayedUploadResult.Set(handle, OnLeaderboardUploadResult);
				break;
			default:
				Debug.LogError("Unknown SteamLeaderboard for leaderboard id: " + leaderboardId);
				break;
		}
	}

	/// <summary>
	/// Static fields hold each CallResult for the class's lifetime so its pending upload can
	/// complete into OnLeaderboardUploadResult.
	/// </summary>
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopGrossingItemUploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopGrossingDealersUploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopGrossingDealers4WeeksUploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopGrossingDealers16WeeksUploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopQuickestDealersToWinDaysUploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoreUploaded_t> leaderboardTopQuickestDealersToWinTimePlayedUploadResult = new CallResult<LeaderboardScoreUploaded_t>();

	/// <summary>
	/// failure means the call itself failed; on completion m_bSuccess still tells whether Steam
	/// accepted the score and m_bScoreChanged whether keep-best replaced the stored one.
	/// </summary>
	private static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure) {
		if (failure) {
			Debug.LogError("Error while posting Steam Leaderboard with id " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard + " : Completed - " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
		} else {
			Debug.Log("Posted Steam Leaderboard with id " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard + " : Completed - " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
		}
	}

	/// <summary>
	/// Handles must already have been found by GameServicesManager.
	/// </summary>
	private static SteamLeaderboard_t GetSteamLeaderboardById(string leaderboardId) {
		switch (leaderboardId) {
			case "LEADERBOARD_ID_TOP_GROSSING_ITEM": // topGrossingItemLeaderboardId
				return GameServicesManager.Instance.TopGrossingItemLeaderboard;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS": // topGrossingDealersLeaderboardId
				return GameServicesManager.Instance.TopGrossingDealersLeaderboard;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS": // topGrossingDealers4WeeksLeaderboardId
				return GameServicesManager.Instance.TopGrossingDealers4WeeksLeaderboard;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS": // topGrossingDealers16WeeksLeaderboardId
				return GameServicesManager.Instance.TopGrossingDealers16WeeksLeaderboard;
			case "LEADERBOARD_ID_QUICKEST_TO_WIN_DAYS": // topQuickestDealersToWinDaysLeaderboardId
				return GameServicesManager.Instance.TopQuickestDealersToWinDaysLeaderboard;
			case "LEADERBOARD_ID_QUICKEST_TO_WIN_TIME_PLAYED": // topQuickestDealersToWinTimePlayedLeaderboardId
				return GameServicesManager.Instance.TopQuickestDealersToWinTimePlayedLeaderboard;
			default:
				throw new UnityException("No SteamLeaderboard for leaderboard id: " + leaderboardId);
		}
	}

	/// <summary>
	/// Thresholds in days: 28 for the 4-week board, 112 for the 16-week board, and int.MaxValue so
	/// the all-time board accepts any day.
	/// </summary>
	private static int GetThresholdDaysForLeaderboards(string leaderboardId) {
		switch (leaderboardId) {
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_4_WEEKS": // topGrossingDealers4WeeksLeaderboardId
				return 4 * 7;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS_16_WEEKS": // topGrossingDealers16WeeksLeaderboardId
				return 4 * 7 * 4;
			case "LEADERBOARD_ID_TOP_GROSSING_DEALERS": // topGrossingDealersLeaderboardId
				return int.MaxValue;
			default:
				throw new UnityException("No threshold value for leaderboard id: " + leaderboardId);
		}
	}
}
