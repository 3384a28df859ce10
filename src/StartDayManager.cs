/*
 * Gathers the popup windows for the start of a day and shows them one at a time. When a day is not
 * loaded from a save, Initialize advances the day and adds windows to the list taken from the game
 * in Awake: pre-fail help, a direct event, an auction sell result and finished employee tasks. It
 * then saves and reports analytics. Whether or not the day was loaded, it then fills the ad page
 * and starts showing whatever the list holds. Each window plays a clip picked by its audio type,
 * and the next opens only after the player closes the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StartDayManager : MonoBehaviour {
	[SerializeField]
	private AudioClip taskAudio = null;
	private List<StartDayWindowData> windowsList;

	private static StartDayManager instance;
	/// <summary>
	/// Direct events are tried only when the day is above this, so with 14 the first chance is day
	/// 15.
	/// </summary>
	private static int INITIAL_DAYS_WITHOUT_EVENTS = 14;

	void Awake () {
		instance = this;
		windowsList = GameManager.Instance.Game.WindowList;
	}

	void OnDestroy () {
		StopCoroutine (IEShowWindows());
	}
	/// <summary>
	/// With load true every day-advancing step is skipped, so only the ads and the windows already
	/// in the list are shown again.
	/// </summary>
	public void Initialize (bool load) {
		GameObject.Find("ShopAsset").GetComponent<ShopAsset>().UpdateItemsInShop();
		if (!load) {
			GameManager.Instance.StartNewDay();				
			
			// PreFailHelp negotiation
			if (GameManager.Instance.Game.PreFailHelpIsNeeded()) {
				GameManager.Instance.Game.PreFailHelp();
				StartDayWindowData preFailCompensationWindowData = new StartDayWindowData (TextManager.PreFailHelpTitle(), 
					TextManager.PreFailHelpDescription (GameManager.Instance.Game.PreFailCashTimesAvailable),
					WindowAudioType.POSITIVE_EVENT);
				windowsList.Add (preFailCompensationWindowData);
			}

			// Direct event on start day
			if (GameManager.Instance.Game.Day > (INITIAL_DAYS_WITHOUT_EVENTS) ) {
				StartDayWindowData preStartDayEventData = DirectEventManager.Instance.Initialize();
				if (preStartDayEventData != null) {
					windowsList.Add (preStartDayEventData);
				}
			}

			// Auction Sell result
			if (AuctionSellResultService.IsTimeForAuctionSellResult()) {
				StartDayWindowData auctionSellResultEvent = AuctionSellResultService.GenerateAuctionSellResultEvent ();
				windowsList.Add(auctionSellResultEvent);
			}

			ResolveTasks();

			AdList.Instance.Initialize();

			// Automatic saving after start day 
			if (!GameManager.Instance.SaveGame(Utils.IsFirstDayOfWeek(GameManager.Instance.Game.Day))) {
				GameManager.PrintErrorWindow(TextManager.GetSavegameIssueDescription(), "ALERT_STARTDAY_NO_SAVE");
			}

			AnalyticsService.DayStarted(GameManager.Instance.Game.Day, GameManager.Instance.Game.InfiniteMode, GameManager.Instance.Game.Cash,
				ShopManager.Instance.GetNumberOfItemsInInventory(), GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_SOLD).GameTotal,
				GameManager.Instance.Game.GameStats.GetStats(GameStatType.ITEMS_BOUGHT).GameTotal, GameManager.Instance.Game.TimePlayed);
		}
		//show AD on start
		AdList.Instance.PopulatePage ();
		ShowWindows();
	}

	/// <summary>
	/// Turns each task that ShopManager resolves into one job-done window, naming the employee and
	/// item looked up by the task's ids.
	/// </summary>
	private void ResolveTasks() {
		List<EmployeeTask> resolvedEmployeeTasks = ShopManager.Instance.ResolveEmployeeTasks();
		foreach (EmployeeTask task in resolvedEmployeeTasks) {
			
			InventoryItem inventoryItem = ShopManager.Instance.GetInventoryItem (task.InventoryItemId);
			Employee employee = ShopManager.Instance.GetEmployee (task.EmployeeId);

			StartDayWindowData startDayWindowData = new StartDayWindowData (TextManager.JobDone(),
				TextManager.JobDoneDescription (employee, inventoryItem, task), WindowAudioType.TASK_COMPLETED);
			windowsList.Add(startDayWindowData);
		}
	}
		
	private void ShowWindows () {
		if (windowsList.Count > 0) {
			StartCoroutine (IEShowWindows());
		}
	}
		
	private IEnumerator IEShowWindows () {
		// A real-time wait, so the delay still ends when the time scale is zero.
		yield return new WaitForSecondsRealtime (1f);
		for (int index = 0; index < windowsList.Count; index ++) {
			GameObject window = Instantiate (AssetBundleManager.Instance.GetGenericBigWindow());
			window.GetComponent<GenericWindow>().PrintOnWindow (windowsList.ElementAt (index).Title, 
				windowsList.ElementAt (index).Description, false, false);

			window.GetComponent<AudioSource>().clip = 
				GetAudioClipFromType(windowsList.ElementAt(index).ClipType);
			Utils.PlayEffectAudioSource (window.GetComponent<AudioSource>());
			// Unity makes a destroyed object compare equal to null, so this waits until the window
			// is closed.
			yield return new WaitUntil(() => window == null);
		}
	}

	private AudioClip GetAudioClipFromType (WindowAudioType type)
	{
		switch (type) {
		case WindowAudioType.NEGATIVE_EVENT:
			return DirectEventManager.Instance.negativeEventAudio;
		case WindowAudioType.POSITIVE_EVENT:
			return DirectEventManager.Instance.positiveEventAudio;
		case WindowAudioType.TASK_COMPLETED:
			return taskAudio;
		// Any other type gets no clip.
		default:
			return null;
		}
	}

	public void ClearJournal () {
		GameObject[] journalArticles = GameObject.FindGameObjectsWithTag ("JournalArticle");
		foreach (GameObject journalArticle in journalArticles) {
			Destroy (journalArticle);
		}
	}

	public static StartDayManager Instance {
		get { return instance; } 
	} 
}
