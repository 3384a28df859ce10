/*
 * Runs the day's line of shop customers: it builds or reloads a saved list of customer data,
 * spawns on-screen customer objects from a prefab as room frees up at the back of the line, and
 * removes or re-queues the front customer after each trade. Two lists are kept in step by Id: the
 * total queue of data, which is saved to the game state after each change, and the visible queue
 * of spawned objects, whose front entry is the customer being served. Initialize must run first,
 * because it sets the active flag that lets Update spawn newcomers and end the day.
 * InitializeFirstNPC prepares the balloon, item display and trade for a given customer.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Firebase.Analytics;
using System.Collections.Generic;

public class NPCQueue : MonoBehaviour {

	[SerializeField] private Sprite neutralBaloon;
	[SerializeField] private Sprite buyerSellerBaloon;
	/// <summary>
	/// Data for every customer still to be served today, in queue order; entry 0 is expected to
	/// match the front of the visible queue. A copy is stored in
	/// GameManager.Instance.Game.NpcAssetInfoList whenever it changes.
	/// </summary>
	[SerializeField] private List<NPCAssetInfo> totalCustomerQueue = new List<NPCAssetInfo>();
	/// <summary>
	/// Spawned customer objects. NextPlease and the Id checks treat entry 0 as the front customer,
	/// while GetNPCAssetInPosition searches them by ActualPosition.
	/// </summary>
	[SerializeField] private List<NPCAsset> visibleCustomerQueue = new List<NPCAsset>();
	[SerializeField] private int encounterIdToTest = -1;

	/// <summary>
	/// Set in Awake, so Instance returns whichever NPCQueue woke last.
	/// </summary>
	private static NPCQueue instance;
	private AudioSource sfx;
	[SerializeField] private GameObject npcAssetPrefab;
	[SerializeField] private GameObject endTradeWindowPrefab;
	private GameObject endTradeWindow;

	// Baloon
	private GameObject baloonPanel;
	private GameObject baloonBuyerSeller;
	private GameObject baloonCornice;

	/// <summary>
	/// Set by PrintOnEndTradeWindow and read or changed through DoNextPlease; this class only
	/// stores it.
	/// </summary>
	private bool doNextPlease;

	/// <summary>
	/// False until Initialize has built the queue; while it is false, Update does nothing.
	/// </summary>
	private bool active;
	[SerializeField] private bool encountersEveryDay;

	void Awake(){
		instance = this;
		sfx = GetComponent<AudioSource>();
		// NPCBaloon.Instance must already exist when this Awake runs; InitializeFirstNPC restyles
		// these three balloon parts for each customer.
		baloonPanel = NPCBaloon.Instance.transform.Find("Panel").gameObject;
		baloonBuyerSeller = NPCBaloon.Instance.transform.Find("BuyerSeller").gameObject;
		baloonCornice = NPCBaloon.Instance.transform.Find("CorniceFumetto").gameObject;
	}

	public static NPCQueue Instance{
		get{ 
			return instance; 
		}
	}

	void Update () {
		// Empty queues while active end the day once; clearing active first stops GoToEndDay being
		// called again on later frames. A customer sent back is still in the total queue.
		if(active && visibleCustomerQueue.Count == 0 && totalCustomerQueue.Count == 0) {
			active = false;
			FindObjectOfType<TableGameInfo>().SetInventoryButton(false);
			MainGameDirector.Instance.GoToEndDay();
		}

		// New customers only walk in while positions 3 and 4 are both free, so the line refills
		// from the back. For example, with 8 customers today and 3 spawned at positions 0 to 2,
		// both slots are empty and NextEnter spawns a fourth.
		if(active && totalCustomerQueue.Count > visibleCustomerQueue.Count && GetNPCAssetInPosition(3) == null && GetNPCAssetInPosition(4) == null) {
			NextEnter();
		}
	}

	public void Initialize(bool load) {
		if(!load) {
			totalCustomerQueue.Clear();
			visibleCustomerQueue.Clear();
			GameManager.Instance.ResetEncounterValues();

			// The queue length comes from the shop's maximum size, its inventory, a luck bonus and
			// an event modifier percentage; NPCGeneratorService decides how these combine.
			int totalNpcNumber = NPCGeneratorService.GenerateCustomersQueueLength(
				GameManager.Instance.Game.Shop.BaseShop.MaximumQueueSize,
				GameManager.Instance.Game.Shop.InventoryList,
				PCManager.Instance.GetCustomerBonusByLuck(),
				GameManager.Instance.GetDirectEventQueueModifierPercentage());
			// An encounter takes one extra slot at a random index. For example, a length of 5
			// becomes 6, and the encounter customer fills slot encounterIndex instead of a
			// generated one. With no encounter, the index stays -1 and never matches the loop.
			Encounter encounter = EncounterService.GenerateEncounter();
			NPCAssetInfo encounterNPC = null;
			int encounterIndex = -1;
			if(encounter != null) {
				GameManager.Instance.SetEncounterValues(encounter);
				encounterNPC = EncounterNPCMethods.getNPCAssetInfo(encounter.NpcKey);
				totalNpcNumber++;
				encounterIndex = Utils.getRandomIndexForList(totalNpcNumber);
			}

			for (int i = 0; i < totalNpcNumber; i++) {
				if(i == encounterIndex) {
					totalCustomerQueue.Add(encounterNPC);
				} else {
					NPC npc = NPCGeneratorService.generateNewNPC(GameManager.Instance.Game.Level);
					NPCAssetInfo npcAssetInfo = new NPCAssetInfo(npc, true, false);
					NPCRenderer.Instance.setSpritePositions(npcAssetInfo.Npc);
					totalCustomerQueue.Add(npcAssetInfo);
				}
			}

			// ToList stores a separate list, so later adds and removals on totalCustomerQueue
			// leave the saved list alone until it is assigned again; the customer entries inside
			// are shared.
			GameManager.Instance.Game.NpcAssetInfoList = totalCustomerQueue.ToList();
			GameManager.Instance.Game.GameStats.IncrementPeople(totalCustomerQueue.Count);
			GameManager.Instance.SaveGame(false);
		}
		else
		{
			// A loaded game resumes the saved queue, which NextPlease keeps trimmed of served
			// customers.
			totalCustomerQueue = GameManager.Instance.Game.NpcAssetInfoList.ToList();
			// Assegnamento di un GUID alle istanze di NPCAssetInfo che ne sono prive
			foreach(NPCAssetInfo npcAssetInfo in totalCustomerQueue) {
				// Ids matter because spawning and removal match customers by Id. Two entries that
				// both lack one would compare equal, so the second would look as if it were
				// already spawned.
				if(String.IsNullOrEmpty(npcAssetInfo.Id)) {
					npcAssetInfo.Id = Guid.NewGuid().ToString("D");
				}
			}
		}

		// An empty queue spawns nothing, but active is still set, so the next Update ends the day
		// at once.
		if(totalCustomerQueue.Count > 0) {
			CreateFirstNPC();
		}
		active = true;
	}

	private void CreateFirstNPC() {
		Utils.PlayEffectAudioSource(sfx);
		// When queue animations are skipped, up to the first four customers are spawned and sent
		// straight to slot i. Otherwise only the first walks in, and Update brings in the rest.
		if(OptionsService.SkipQueue) {
			for (int i = 0; i < Mathf.Min(totalCustomerQueue.Count, 4); ++i) {
				NPCAsset newNPCAsset = CreateNPCAsset(totalCustomerQueue.ElementAt(i));
				newNPCAsset.SkipQueueTo(i);
			}
		} else {
			NPCAsset newNPCAsset = CreateNPCAsset(totalCustomerQueue.ElementAt(0));
			newNPCAsset.ImFirst = true;
			newNPCAsset.EnterShop();	
		}

	}

	/// <summary>
	/// Spawns a customer object as a child of this queue, which lets the BroadcastMessage in
	/// NextPlease reach it, and appends it to the visible queue; the caller decides where it walks.
	/// </summary>
	public NPCAsset CreateNPCAsset(NPCAssetInfo info) {
		GameObject newNPC = Instantiate(npcAssetPrefab);
		NPCAsset newNPCAsset = newNPC.GetComponent<NPCAsset>();

		newNPC.transform.SetParent(transform,false);
		newNPCAsset.Inizialize(info);
		visibleCustomerQueue.Add(newNPCAsset);

		return newNPCAsset;
	}

	/// <summary>
	/// A customer may step forward only while the slot ahead (position - 1) is empty. For position
	/// 0 this returns true unless some customer reports ActualPosition -1.
	/// </summary>
	public bool CanIGo(int position) {
		if(GetNPCAssetInPosition(position -1) != null) {
			return false;
		}

		return true;
	}

	//in base alla lunghezza degli NPC viene creato il successivo
	public void NextEnter(){
		// Position 5 is not a slot lookup: it spawns the next unspawned customer, which is then
		// sent in with a sound.
		NPCAsset npc = GetNPCAssetInPosition(5);
		if(npc != null){ 
			Utils.PlayEffectAudioSource(sfx);
			npc.EnterShop();
		}
	}

	/// <summary>
	/// Any position but 5 returns the spawned customer whose ActualPosition matches, or null.
	/// Position 5 instead creates the first customer, in total order, whose Id is not yet visible.
	/// An exception on one entry is logged and reported, and the loop moves on. If nothing can be
	/// spawned although total is longer than visible, the mismatch is logged and reported and null
	/// is returned.
	/// </summary>
	private NPCAsset GetNPCAssetInPosition(int position) {
		if(position == 5) {
			if(totalCustomerQueue.Count > visibleCustomerQueue.Count) {
				for (int i = 0; i < totalCustomerQueue.Count; ++i) {
					try {
						NPCAssetInfo npcInfo = totalCustomerQueue.ElementAt(i);
						if(!visibleCustomerQueue.Exists(x => x.Info.Id == npcInfo.Id)) {
							return CreateNPCAsset(npcInfo);
						}
					} catch (Exception e) {
						Debug.LogException(e);
						AnalyticsService.ReportError("CLONI_EX", e.Message);
					}
				}
				string errorExtraInfo = "Tot: " + (totalCustomerQueue != null ? totalCustomerQueue.Count.ToString() : "null") + ", vis:" + (visibleCustomerQueue != null ? visibleCustomerQueue.Count.ToString() : "null");
				Debug.LogError("Warning! Queue can be affected by clones #1 - " + errorExtraInfo);
				AnalyticsService.ReportError("CLONI", errorExtraInfo);
			}
		} else {
			for (int i = 0; i < visibleCustomerQueue.Count; i++) {
				if(visibleCustomerQueue.ElementAt(i).ActualPosition == position) {
					return visibleCustomerQueue.ElementAt(i);
				}
			}
		}
		return null;
	}

	public void GoBackInQueue() {

		if(GetNPCAssetInPosition(0) == null) {
			return;
		}

		// The front customer is appended to the end of the total queue before ExecuteNextPlease
		// removes its first occurrence, so it moves to the back instead of leaving. For example,
		// [A,B,C] becomes [A,B,C,A] and then [B,C,A].
		if(totalCustomerQueue.ElementAt(0).Id == visibleCustomerQueue.ElementAt(0).Info.Id) {
			totalCustomerQueue.Add(totalCustomerQueue.ElementAt(0));
		} else {
			// When the total and visible fronts disagree, the visible front's entry is looked up
			// by Id and appended instead; if no entry is found, nothing is appended.
			string errorExtraInfo = "Tot: " + (totalCustomerQueue != null ? totalCustomerQueue.Count.ToString() : "null") + ", vis:" + (visibleCustomerQueue != null ? visibleCustomerQueue.Count.ToString() : "null");
			Debug.LogError("Warning! Queue not aligned, clones #3 - go back in queue - " + errorExtraInfo);
			AnalyticsService.ReportError("CLONI3", errorExtraInfo);

			for (int i = 0; i < totalCustomerQueue.Count; ++i) {
				try {
					NPCAssetInfo npcInfo = totalCustomerQueue.ElementAt(i);
					if(npcInfo.Id == visibleCustomerQueue.ElementAt(0).Info.Id) {
						totalCustomerQueue.Add(npcInfo);
						AnalyticsService.ReportError("CLONI3_COR", "I=" + i + ";" + errorExtraInfo);
						break;
					}
				} catch (Exception e) {
					Debug.LogException(e);
					AnalyticsService.ReportError("CLONI3_EX", e.Message);
				}
			}
		}
		ExecuteNextPlease();
	}

	public void ExecuteNextPlease() {
		ResetTradeControls();
		NextPlease();
	}

	public void ResetTradeControls() {
		NPCBaloon.Instance.SetAllScanControls(false);
		// Requires an object named ItemDetails in the scene.
		GameObject.Find("ItemDetails").GetComponent<ItemDetails>().SetPaperMoveOutOn();
	}

	private void NextPlease() {
		if(GetNPCAssetInPosition(0) == null) {
			return;
		}

		// The total queue is trimmed and saved before the visible entry goes, because
		// RemoveFirstVisibleCustomerFromTotalQueue reads visibleCustomerQueue[0] to know whom to
		// remove.
		RemoveFirstVisibleCustomerFromTotalQueue();

		GameManager.Instance.Game.NpcAssetInfoList = totalCustomerQueue.ToList();
		GameManager.Instance.SaveGame(false);

		visibleCustomerQueue.RemoveAt(0);

		// KillFirst is sent to this object and to every spawned customer parented under it.
		gameObject.BroadcastMessage("KillFirst");
		NPCBaloon.Instance.PopOut();
		NPCBaloon.Instance.ResetAllButtons();
		GameObject.Find("ItemAsset").GetComponent<ItemAsset>().Reset();
	}

	public void InitializeFirstNPC(NPCAsset newNPCAsset) {
		//Devo leggere il tipo del primo e cambiare lo sprite con quello corretto
		switch(newNPCAsset.Info.Npc.Type) {
			case NPCType.BUYER:
				baloonPanel.GetComponent<Image>().sprite = buyerSellerBaloon;
				baloonBuyerSeller.GetComponent<Text>().text = TextManager.GetBuyerSeller(newNPCAsset.Info.Npc.Type);
				baloonCornice.GetComponent<Image>().color = TextManager.GREEN_TEXT_COLOR;
				break;
			case NPCType.SELLER:
				baloonPanel.GetComponent<Image>().sprite = buyerSellerBaloon;
				baloonBuyerSeller.GetComponent<Text>().text = TextManager.GetBuyerSeller(newNPCAsset.Info.Npc.Type);
				baloonCornice.GetComponent<Image>().color = TextManager.RED_TEXT_COLOR;
				break;
			case NPCType.RECURRENT:
				baloonPanel.GetComponent<Image>().sprite = neutralBaloon;
				baloonBuyerSeller.GetComponent<Text>().text = newNPCAsset.Info.Npc.Generality.Name;
				baloonCornice.GetComponent<Image>().color = TextManager.RECURRENT_TEXT_COLOR;
				break;
			default:
				// An unknown type is only logged; the balloon keeps its previous look and the flow
				// continues.
				Debug.LogError("Tipo cliente non riconosciuto" + newNPCAsset.Info.Npc.Type);
				break;
		}

		NPCBaloon.Instance.PopIn();
		// A buyer whose wanted inventory item is gone is switched to another sellable item. If
		// there is none, or the switch throws, AlreadySold is shown and both the trade setup and
		// the speech are skipped.
		if(newNPCAsset.Info.Npc.Type != NPCType.RECURRENT) {
			if(newNPCAsset.Info.Npc.Type == NPCType.BUYER) {
				if(ShopManager.Instance.GetInventoryItem(newNPCAsset.Info.Npc.InventoryId) == null) {

					if (!ShopManager.Instance.HasSellableItemInInventory()) {
						NPCBaloon.Instance.AlreadySold(newNPCAsset.Info.Npc);
						return;
					} else {
						try {
							ResetToBuyAnotherItem(newNPCAsset.Info);
						} catch (Exception e) {
							Debug.LogException(e);
							NPCBaloon.Instance.AlreadySold(newNPCAsset.Info.Npc);
							return;
						}
					}
				}
			}

			//Visualizzo l'item finale sulle carte e l'oggetto corrispondente sul bancone
			GameObject.Find("ItemDetails").GetComponent<ItemDetails>().ShowItem(newNPCAsset.Info);

			// This runs after any reassignment above, so GetInventoryItem finds the buyer's
			// current item. The tutorial opens only for an item identified as counterfeit while
			// its tip is not hidden.
			if (newNPCAsset.Info.Npc.Type == NPCType.BUYER && ShopManager.Instance.GetInventoryItem(newNPCAsset.Info.Npc.InventoryId).IdentifiedAsCounterfeit && !OptionsService.IsTutorialTipHidden(TutorialTip.SELL_FAKE)) {
				Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.SELL_FAKE, true);
			}
		}

		//Inizia la conversazione con il primo cliente
		SpeechStart(newNPCAsset);
	}

	/// <summary>
	/// The estimated price comes from the new item's FinalPrice with the customer's greed and
	/// competence, and the final price comes from that estimate with the collector value, so the
	/// two steps must stay in this order. Throws when no item is sellable, which InitializeFirstNPC
	/// catches.
	/// </summary>
	private void ResetToBuyAnotherItem(NPCAssetInfo npcAssetInfo) {
		InventoryItem item = ShopManager.Instance.GetRandomSellableItem();
		if (item == null) {
			throw new Exception("No sellable items");
		}
		npcAssetInfo.Npc.Item = item.Item;
		npcAssetInfo.Npc.InventoryId = item.Id;
		npcAssetInfo.Npc.EstimatedPrice = NPCGeneratorService.CalculateEstimatedPrice(false, npcAssetInfo.Npc.Item.FinalPrice, npcAssetInfo.Npc.Greed, npcAssetInfo.Npc.Competence);
		npcAssetInfo.Npc.FinalPrice = NPCGeneratorService.CalculateFinalPrice(false, npcAssetInfo.Npc.EstimatedPrice, npcAssetInfo.Npc.Collector);
		npcAssetInfo.AssignItemParametersForPlayer(false);
		npcAssetInfo.ResetNpcStartingSpeech();
	}

	public void SpeechStart(NPCAsset npcAsset) {
		if(npcAsset.Info.Npc.Type != NPCType.RECURRENT) {
			TradeManager.Instance.Initialize(npcAsset);
		}
		// Trade manager non viene inizializzato per i recurrent
		else {
			if(!OptionsService.IsTutorialTipHidden(TutorialTip.RECURRENT)) {
				Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.RECURRENT, true);
			}
		}

		// Every customer, recurrent or not, gets the presentation speech.
		NPCBaloon.Instance.PresentationSpeech(npcAsset);
	}

	/// <summary>
	/// Saves the queue as if the front customer were already gone, while leaving the in-memory
	/// total queue untouched. With an empty queue, RemoveAt(0) throws.
	/// </summary>
	public void LetsDealEffectOnQueue() {
		List<NPCAssetInfo> list = totalCustomerQueue.ToList();
		list.RemoveAt(0);
		GameManager.Instance.Game.NpcAssetInfoList = list;
		GameManager.Instance.SaveGame(false);
	}

	private void RemoveFirstVisibleCustomerFromTotalQueue() {
		// Normally the fronts match and index 0 is dropped. Otherwise the first total entry with
		// the visible front's Id is removed, and a missing entry is only logged and reported.
		if(totalCustomerQueue.ElementAt(0).Id == visibleCustomerQueue.ElementAt(0).Info.Id) {
			totalCustomerQueue.RemoveAt(0);
		} else {
			string errorExtraInfo = "Tot: " + (totalCustomerQueue != null ? totalCustomerQueue.Count.ToString() : "null") + ", vis:" + (visibleCustomerQueue != null ? visibleCustomerQueue.Count.ToString() : "null");
			Debug.LogError("Warning! Queue not aligned, clones #2 - " + errorExtraInfo);
			AnalyticsService.ReportError("CLONI2", errorExtraInfo);

			try {
				int indexOfNpcInfo = totalCustomerQueue.FindIndex(x => x.Id == visibleCustomerQueue.ElementAt(0).Info.Id);
				if(indexOfNpcInfo > -1) {
					totalCustomerQueue.RemoveAt(indexOfNpcInfo);
				} else {
					Debug.LogError("Istanza del cliente 0 di visible non trovata in total");
					AnalyticsService.ReportError("CLONI2_IDX", errorExtraInfo);
				}
			} catch (Exception e) {
				Debug.LogException(e);
				AnalyticsService.ReportError("CLONI2_EX", e.Message);
			}
		}
	}

	/// <summary>
	/// True only for a buyer at the front of the visible queue whose InventoryId equals the item's
	/// Id. An empty visible queue makes ElementAt throw.
	/// </summary>
	public bool IsFirstCustomerBuyingThisItem(InventoryItem item) {
		NPC nextNPC = visibleCustomerQueue.ElementAt(0).Info.Npc;
		return nextNPC.Type == NPCType.BUYER && item.Id.Equals(nextNPC.InventoryId);
	}

	/// <summary>
	/// The prefab must contain text children at GenericWindow/EndTradeTitle and
	/// GenericWindow/EndTradeDescription.
	/// </summary>
	public void PrintOnEndTradeWindow(String title, String description, Boolean nextPlease=true) {
		doNextPlease = nextPlease;
		endTradeWindow = Instantiate(endTradeWindowPrefab);
		endTradeWindow.transform.Find("GenericWindow/EndTradeTitle").GetComponent<Text>().text = title;
		endTradeWindow.transform.Find("GenericWindow/EndTradeDescription").GetComponent<Text>().text = description;
	}

	public bool DoNextPlease {
		get { return doNextPlease; }
		set { doNextPlease = value; }
	}

	public List<NPCAsset> VisibleCustomerQueue {
		get { return visibleCustomerQueue; }
	}

	/// <summary>
	/// The setter replaces the whole list without saving it to the game state.
	/// </summary>
	public List<NPCAssetInfo> TotalCustomerQueue {
		get { return totalCustomerQueue; }
		set { totalCustomerQueue = value; }
	}

	public int EncounterIdToTest {
		get { return encounterIdToTest; }
		set { encounterIdToTest = value; }
	}

	public bool EncountersEveryDay {
		get { return encountersEveryDay; }
		set { encountersEveryDay = value; }
	}
}
