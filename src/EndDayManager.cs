/*
 * Drives the end-of-day summary panel. Initialize fills the daily labels from the current game's
 * stats and decides whether an interstitial ad comes before continuing. It then saves the game,
 * and on the week's last day it charges the weekly costs and shows the weekly block.
 * ContinueButton hands off to ExecuteContinueEndDay, which either asks the ad manager for an ad
 * and stops, or updates achievements and routes to a win, a loss or the next day through a fade
 * coroutine. The label prefixes are localized once in Awake, so Awake must run before Initialize.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Localization;
using UnityEngine.Assertions;

public class EndDayManager : MonoBehaviour 
{
	/// <summary>
	/// Set to whichever panel ran Awake last; there is no duplicate check, so a newer panel simply
	/// replaces the reference.
	/// </summary>
	static private EndDayManager instance;
	/// <summary>
	/// Looked up by name once in Awake, and GameObject.Find only returns active objects.
	/// WeeklyStats must therefore be active when this panel wakes, because Initialize toggles it
	/// afterwards.
	/// </summary>
	private GameObject weeklyStats;

	[SerializeField]
	private GameObject videoIcon;

	[SerializeField]
	private GameObject connectionProblemWindowPrefab;

	[SerializeField]
	private GenericWindow completedWindow;
	/// <summary>
	/// The wait window created by UploadToCloud and closed by GPGOperationSuccesful; only the most
	/// recent one is kept.
	/// </summary>
	private GenericWindow processingWindow;

	/// <summary>
	/// Localized prefixes filled in Awake and reused by every Initialize and EndWeek call; the
	/// weekly labels share the daily prefixes.
	/// </summary>
	private string profits;
	private string expenses;
	private string balance;
	private string itemsSold;
	private string itemsBought;
	private string customersServed;
	private string totalEarnings;
	private string weeklyCosts;

	/// <summary>
	/// Blocks repeated ContinueButton presses. Only Initialize clears it, so once it is set, any
	/// later re-entry has to call ExecuteContinueEndDay directly.
	/// </summary>
	private bool  continueButtonPressed = false;

	[SerializeField]
	private GameObject dailyProfitText; 
	[SerializeField]
	private GameObject dailyExpenseText; 
	[SerializeField]
	private GameObject dailyBalanceText; 
	[SerializeField]
	private GameObject dailySellsText; 
	[SerializeField]
	private GameObject dailyPurchasesText; 
	[SerializeField]
	private GameObject dailyCustomersText; 
	[SerializeField]
	private GameObject totalEarningsText; 


	[SerializeField]
	private GameObject weeklyProfitText; 
	[SerializeField]
	private GameObject weeklyExpenseText; 
	[SerializeField]
	private GameObject weeklyBalanceText; 
	[SerializeField]
	private GameObject weeklySellsText; 
	[SerializeField]
	private GameObject weeklyPurchasesText; 
	[SerializeField]
	private GameObject weeklyCustomersText; 
	[SerializeField]
	private GameObject weeklyCostsText; 
	[SerializeField]
	private GameObject goPremiumNoAdsButton;

	public static EndDayManager Instance
	{
		get
		{
			return instance;
		}
	}

    void Awake ()
    {
		instance = this;
		weeklyStats = GameObject.Find("WeeklyStats");

		profits = LocalizationService.Instance.GetTextByKey("endDayProfit");
		expenses = LocalizationService.Instance.GetTextByKey("endDayExpense");
		balance = LocalizationService.Instance.GetTextByKey("endDayBalance");
		itemsSold = LocalizationService.Instance.GetTextByKey("endDayItemSold");
		itemsBought = LocalizationService.Instance.GetTextByKey("endDayItemBought");
		customersServed = LocalizationService.Instance.GetTextByKey("endDayCustomers");
		totalEarnings = LocalizationService.Instance.GetTextByKey("endDayTotalEarnings");
		weeklyCosts = LocalizationService.Instance.GetTextByKey("endDayWeeklyCosts");
    }

	void OnDestroy()
	{
		StopCoroutine (IEGoToStartDay());
	}

	public void Initialize()
	{
		continueButtonPressed = false;

		// Each label is built as the prefix, a colon, then the value formatted by Utils: money
		// stats use the money formatter and counts use the number formatter. For example, a daily
		// EARNINGS total of 1500 shows as the profit prefix, ": " and the money-formatted 1500.
		dailyProfitText.GetComponent<Text> ().text = profits + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.EARNINGS).DailyTotal);;
		dailyExpenseText.GetComponent<Text> ().text = expenses + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.EXPENSES).DailyTotal); ;
		dailyBalanceText.GetComponent<Text> ().text = balance + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.BALANCE).DailyTotal); ;
		dailySellsText.GetComponent<Text> ().text = itemsSold + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.ITEMS_SOLD).DailyTotal); ;
		dailyPurchasesText.GetComponent<Text> ().text = itemsBought + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.ITEMS_BOUGHT).DailyTotal); ;
		dailyCustomersText.GetComponent<Text> ().text = customersServed + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.CUSTOMERS).DailyTotal); ;
		// Shows game-long earnings rather than the daily figure, on a second line after the colon.
		totalEarningsText.GetComponent<Text> ().text = totalEarnings + ":\n" + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.EARNINGS).GameTotal); ;

		// One answer sets both the video icon and the no-ads button. ExecuteContinueEndDay later
		// reads the icon's active state to decide whether the ad plays before moving on.
		bool shouldShowAd = AdsManager.EndDayInterstitialAdWillBeShown();
		videoIcon.SetActive (shouldShowAd);
		goPremiumNoAdsButton.SetActive (shouldShowAd);

		// Slides the panel in; IEGoToStartDay clears the same bool to slide it out.
		gameObject.GetComponent<Animator>().SetBool ("MoveIn", true);

		// A failed save only opens an error window and sends an analytics code; the panel and the
		// rest of Initialize carry on.
		if (!GameManager.Instance.SaveGame (false))
		{
			GameManager.PrintErrorWindow (TextManager.GetSavegameIssueDescription (), "ALERT_ENDDAY_NO_SAVE");
		}

		// On the week's last day, shows the weekly block and enables each of its two service
		// buttons only when the services manager allows it; on other days the block stays hidden.
		if (Utils.IsLastDayOfWeek (GameManager.Instance.Game.Day)) 
		{
			weeklyStats.SetActive (true);
			weeklyStats.transform.Find ("CloudSaveButton").gameObject.SetActive (GameServicesManager.Instance.UploadCloudButtonIsOk ());
			weeklyStats.transform.Find ("LeaderboardsButton").gameObject.SetActive (GameServicesManager.Instance.LeaderboardButtonIsOk ());
			EndWeek ();
		} 
		else 
		{
			weeklyStats.SetActive (false);
		}
	}

	/// <summary>
	/// Charges the shop's weekly costs, then fills the weekly labels from the weekly totals and
	/// submits the weekly leaderboard entry.
	/// </summary>
	private void EndWeek()
	{
		GameManager.Instance.Game.Pay (GameManager.Instance.Game.Shop.WeeklyCosts ());
		weeklyProfitText.GetComponent<Text> ().text = profits + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.EARNINGS).WeeklyTotal); ;
		weeklyExpenseText.GetComponent<Text> ().text = expenses + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.EXPENSES).WeeklyTotal);
		weeklyBalanceText.GetComponent<Text> ().text = balance + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.GameStats.GetStats (GameStatType.BALANCE).WeeklyTotal);
		weeklySellsText.GetComponent<Text> ().text = itemsSold + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.ITEMS_SOLD).WeeklyTotal);
		weeklyPurchasesText.GetComponent<Text> ().text = itemsBought + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.ITEMS_BOUGHT).WeeklyTotal);
		weeklyCustomersText.GetComponent<Text> ().text = customersServed + ": " + Utils.GetLocalizedStringForNumber (GameManager.Instance.Game.GameStats.GetStats (GameStatType.CUSTOMERS).WeeklyTotal);
		// The leading spaces indent the costs line relative to the other weekly figures.
		weeklyCostsText.GetComponent<Text> ().text = "     " + weeklyCosts + ": " + Utils.GetLocalizedStringForMoney (GameManager.Instance.Game.Shop.WeeklyCosts ());

		// Submits game-long earnings alongside the weekly maximum sale price; GameManager submits
		// the same data again when a game is won or lost.
		LeaderboardService.UpdateWeeklyLeaderboards (GameManager.Instance.Game.Day, GameManager.Instance.Game.InfiniteMode, GameManager.Instance.Game.GameStats.GetStats (GameStatType.EARNINGS).GameTotal, 
			GameManager.Instance.Game.GameStats.GetStats (GameStatType.ITEMS_SOLD_MAX_PRICE).WeeklyTotal, GameManager.Instance.Game.Pc.Nickname);
	}

	public void ContinueButton()
	{
		// Only the first press goes through; further taps during the ad or the fade do nothing
		// until the next Initialize.
		if(!continueButtonPressed)
		{
			continueButtonPressed = true;

			ExecuteContinueEndDay();
		}
	}

    /// <summary>
    /// With continueFlow false and the video icon active, the method requests the ad and returns
    /// without ending the day, so the day can only be finished by a later call that passes true.
    /// </summary>
    public void ExecuteContinueEndDay( bool continueFlow = false)
    {
		if (!continueFlow && videoIcon.activeSelf)
		{
			AdsManager.Instance.ShowInterstitialAdForEndDay ();
			return;
		}
			
		// Daily achievements always update, while weekly ones update only on the week's last day.
		// The flag tells the end-game handlers that the weekly update already ran, so they do not
		// run it a second time.
		AchievementService.UpdateDailyAchievements(GameManager.Instance.Game.InfiniteMode);

		bool weeklyAchievementsUnlocked = false;
		if (Utils.IsLastDayOfWeek (GameManager.Instance.Game.Day)) 
		{
			AchievementService.UpdateWeeklyAchievements (GameManager.Instance.Game.InfiniteMode);
			weeklyAchievementsUnlocked = true;
		}

		// Win is checked before loss, so a game that meets both ends as a win; the next day starts
		// only when neither triggers.
		WinCondition? winConditionTriggered = GameManager.Instance.WinConditionTriggered ();
		if (winConditionTriggered != null)
		{
			GameManager.Instance.GoToWinGame((WinCondition)winConditionTriggered, weeklyAchievementsUnlocked);
		}
		else
		{
			LoseCondition? loseConditionTriggered = GameManager.Instance.LoseConditionTriggered ();
			if (loseConditionTriggered != null)
			{
				GameManager.Instance.GoToLoseGame((LoseCondition)loseConditionTriggered, weeklyAchievementsUnlocked);
			}
			else
			{
				StartCoroutine (IEGoToStartDay ());
			}
		}
	}

    /// <summary>
    /// Waits half a second in real time, unaffected by time scale, so the slide-out and fade can
    /// play before the next day scene starts.
    /// </summary>
    IEnumerator IEGoToStartDay()
	{
		gameObject.GetComponent<Animator>().SetBool ("MoveIn", false);
        GameObject.Find("FadingPanelCanvas").GetComponent<Animator>().SetTrigger("Play");
		yield return new WaitForSecondsRealtime (0.5f);
		MainGameDirector.Instance.GoToStartDay ();
	}

	/// <summary>
	/// Only opens a connection-problem window tagged with the end-day ad phase; it does not advance
	/// the day itself.
	/// </summary>
	public void AdNotShown()
	{
		GameObject newWindow = Instantiate (connectionProblemWindowPrefab);
		newWindow.GetComponent<ConnectionProblemWindowCanvas> ().Initialize (ConnectionGamePhase.END_DAY_AD);
	}

	/// <summary>
	/// Returns early when upload is not allowed. Otherwise it shows a wait window with its OK
	/// button disabled before starting the upload, so the player cannot dismiss the window until
	/// GPGOperationSuccesful runs.
	/// </summary>
	public void UploadToCloud()
	{
		if(!GameServicesManager.Instance.UploadCloudButtonIsOk())
		{
			return;
		}

		processingWindow = Instantiate (completedWindow);
		processingWindow.PrintOnWindow(TextManager.Wait(), TextManager.OperationInProgress(), false, false);
		processingWindow.DisableOkButton();

		GameServicesManager.Instance.UploadToCloud ();
	}

	public void GPGLeaderboardsButton()
	{
		if(!GameServicesManager.Instance.Authenticated)
		{
			return;
		}
		GameServicesManager.Instance.ShowLeaderboards ();
	}

	/// <summary>
	/// Closes the wait window through its OK action, then opens a fresh window from the same prefab
	/// showing either the completed or the failed message.
	/// </summary>
	public void GPGOperationSuccesful(bool isOk)
	{
		processingWindow.OkButton ();

		if (isOk) 
		{
			GenericWindow newWindow = Instantiate (completedWindow);
			newWindow.PrintOnWindow (TextManager.Ok (), TextManager.OperationCompleted (), false, false);
		} 
		else 
		{
			GenericWindow newWindow = Instantiate (completedWindow);
			newWindow.PrintOnWindow (TextManager.Warning (), TextManager.OperationFailed(), false, false);
		}
	}

}
