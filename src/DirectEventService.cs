/*
 * Rolls the random direct events that either pop up in a window or go into the journal, and
 * applies event effects. Generation runs through a chance check, a list of conditions the current
 * game state meets, and a database query that returns a random event for those conditions, leaning
 * positive or negative on a chance supplied by PCManager. A rolled value range is collapsed to one
 * number before the event is returned. ResolveEventEffect then changes shop, cash, employees,
 * skills or reputation and returns the text, if any, for the event's description;
 * AuctionSellResultService also calls it to settle auctions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DirectEventService
{
    /// <summary>
    /// Chance that a call produces an event: 7% for window events and 3% for journal events.
    /// </summary>
    private static float WINDOW_DIRECT_EVENT_PROBABILITY = 0.07f;
    private static float JOURNAL_DIRECT_EVENT_PROBABILITY = 0.03f;
    /// <summary>
    /// Once DirectEventList holds this many events, no journal event is generated.
    /// </summary>
    private const int MAXIMUM_ONGOING_JOURNAL_EVENT = 20;

    public static bool CheckDirectEventProbability(bool inWindow)
    {
        return Utils.probabilityCheck(inWindow ? WINDOW_DIRECT_EVENT_PROBABILITY : JOURNAL_DIRECT_EVENT_PROBABILITY);
    }

    public static DirectEvent GenerateWindowDirectEvent()
    {
        return GenerateDirectEvent(true);
    }

    public static DirectEvent GenerateJournalDirectEvent()
    {
        // A null DirectEventList counts as empty and does not block generation.
        if (GameManager.Instance.Game.DirectEventList != null
            && GameManager.Instance.Game.DirectEventList.Count >= MAXIMUM_ONGOING_JOURNAL_EVENT)
        {
            // No generate events, Journal is full
            return null;
        }

        return GenerateDirectEvent(false);
    }

    private static DirectEvent GenerateDirectEvent(bool inWindow)
    {
        if (!CheckDirectEventProbability(inWindow))
        {
            return null;
        }

        // Conditions are computed first, so the query only has events whose condition the game
        // state currently meets to choose from.
        List<EventCondition> eventConditionList = GetValidDirectEventConditions();
        bool checkPositive = Utils.probabilityCheck(PCManager.Instance.GetPositiveDirectEventProbability());
        DirectEvent directEvent = DatabaseManager.Instance.GetDataService().FindRandomDirectEvent(eventConditionList, checkPositive, inWindow);

        // Turns a min-max range into one fixed value stored in both fields, so later code reading
        // either field gets the same number. Only cash effects are scaled by the level multiplier.
        // Example: a range of 100 to 200 with multiplier 1.5 becomes 150 to 300, and
        // Random.Range's +1 makes 300 reachable. Events whose min equals max keep their value as
        // it is, without scaling.
        if(directEvent != null 
            && directEvent.ValueMin != directEvent.ValueMax)
        {
            float multiplier = 1;
            if(directEvent.Effect == EventEffect.WIN_CASH || directEvent.Effect == EventEffect.LOSE_CASH)
            {
                multiplier = PCLevelMethods.GetCashMultiplierByLevel(GameManager.Instance.Game.Level);
            }

            int value = Random.Range(Mathf.RoundToInt(multiplier * directEvent.ValueMin), Mathf.RoundToInt(multiplier * directEvent.ValueMax) + 1);
            directEvent.ValueMin = value;
            directEvent.ValueMax = value;
        }

        // A journal event with the same Id as a journal event already in DirectEventList is
        // dropped and null is returned; window events skip this check.
        if(inWindow == false && directEvent != null && GameManager.Instance.Game.DirectEventList != null)
        {
            foreach (var currentDirectEvent in GameManager.Instance.Game.DirectEventList)
            {
                if(currentDirectEvent.InWindow == false && currentDirectEvent.Id == directEvent.Id)
                {
                    Debug.Log("Extracted a journal event (id:" + directEvent.Id + ") already ongoing, returning null");
                    return null;
                }
            }
        }
        return directEvent;
    }

    public static List<EventCondition> GetValidDirectEventConditions()
    {
        // NONE is always in the list, so events with no condition are eligible in every game
        // state; each other condition is added only when the state meets it.
        List<EventCondition> eventConditionList = new List<EventCondition>();
        eventConditionList.Add(EventCondition.NONE);

        if (ShopManager.Instance.HasSellableItemInInventoryWithAtLeastRarity(Rarity.RARE))
            eventConditionList.Add(EventCondition.RARE_ITEM);

        if (ShopManager.Instance.HasSellableItemInInventory())
            eventConditionList.Add(EventCondition.ITEM);

        if (!ShopManager.Instance.IsInventoryFull())
            eventConditionList.Add(EventCondition.INV_FREE);

        if (GameManager.Instance.Game.IsCashPositive())
            eventConditionList.Add(EventCondition.CASH);

        if (ShopManager.Instance.HasEmployee())
            eventConditionList.Add(EventCondition.EMP);

        if (ShopManager.Instance.HasAvailableEmployeeSlot())
            eventConditionList.Add(EventCondition.EMP_FREE);
		
        if (GameManager.Instance.Game.Level != PCLevel.NOVICE)
            eventConditionList.Add(EventCondition.NOT_NOVICE);

        if (GameManager.Instance.Game.ReputationLevel == PCReputation.RESPECTABLE)
            eventConditionList.Add(EventCondition.REP_RESPECTABLE);

        // Combined conditions need both parts at once, such as a respectable reputation together
        // with an employee or a sellable item.
        if (GameManager.Instance.Game.ReputationLevel == PCReputation.RESPECTABLE && ShopManager.Instance.HasEmployee())
            eventConditionList.Add(EventCondition.REP_RESPECTABLE_EMP);

        if (GameManager.Instance.Game.ReputationLevel == PCReputation.RESPECTABLE && ShopManager.Instance.HasSellableItemInInventory())
            eventConditionList.Add(EventCondition.REP_RESPECTABLE_ITEM);

        if (GameManager.Instance.Game.ReputationLevel == PCReputation.DISHONEST)
            eventConditionList.Add(EventCondition.REP_DISHONEST);

        if (GameManager.Instance.Game.ReputationLevel == PCReputation.CRIMINAL)
            eventConditionList.Add(EventCondition.REP_CRIMINAL);

        if(GameManager.Instance.Game.Pc.IsRandomSkillIncreasable(1))
            eventConditionList.Add(EventCondition.SKILL_AVAILABLE_1);

        if(ShopManager.Instance.HasItemsNotTaskedAndNotInCondition(Quality.TERRIBLE))
            eventConditionList.Add(EventCondition.ITEM_RUINABLE);

        if (ShopManager.Instance.HasItemsNotTaskedAndNotInCondition(Quality.VERY_GOOD))
            eventConditionList.Add(EventCondition.ITEM_RESTORABLE);

        if(PCReputationMethods.IsReputationAtMin(GameManager.Instance.Game.Reputation) == false)
            eventConditionList.Add(EventCondition.REP_NOT_AT_MIN);

        if (PCReputationMethods.IsReputationAtMax(GameManager.Instance.Game.Reputation) == false)
            eventConditionList.Add(EventCondition.REP_NOT_AT_MAX);

        return eventConditionList;
    }

    /// <summary>
    /// Applies effect and returns text for the event's description: item or employee names joined
    /// by ", ", a lower-case skill name, a single item name, or null. value is a count for item and
    /// employee effects, an amount for cash, and a signed change for skills, reputation and
    /// quality.
    /// </summary>
    public static string ResolveEventEffect(EventEffect effect, int value) // replacement value
    {
        // Starts as null; C# string concatenation treats null as empty, so the first name gets no
        // separator, and the result stays null when nothing is removed or added.
        string replacementValue = null;
        switch (effect)
        {
            case EventEffect.LOSE_ETERNITY_ITEM:
                for (int i = 0; i < value; i++)
                {
                    // The list is read again on every pass because the previous pass removed an
                    // item. The loop stops early when no item of ETERNITY rarity or above is left,
                    // so fewer than value items can be lost.
                    List<InventoryItem> eternityItemsList = ShopManager.Instance
                        .GetSellableItemsList(true)
                        .FindAll(x => x.Item.FinalRarity >= Rarity.ETERNITY);
                    if(eternityItemsList.Count == 0)
                    {
                        break;
                    }
                    InventoryItem eternityItem = eternityItemsList.ElementAt(Utils.getRandomIndexForList(eternityItemsList.Count));

                    // The separator goes before every name except the first; value 2 gives two
                    // names joined by ", ".
                    replacementValue += (i != 0 ? ", " : "") + TextManager.LocalizedItemName(eternityItem.Item.BaseItem.Id);
                    ShopManager.Instance.RemoveItem(eternityItem);
                }
                return replacementValue;

            case EventEffect.LOSE_ITEM:
                for (int i = 0; i < value; i++)
                {
                    // Same early stop as above, over sellable items of any rarity.
                    List<InventoryItem> itemsList = ShopManager.Instance.GetSellableItemsList(true);
                    if (itemsList.Count == 0)
                    {
                        break;
                    }
                    InventoryItem item = itemsList.ElementAt(Utils.getRandomIndexForList(itemsList.Count));

                    replacementValue += (i != 0 ? ", " : "") + TextManager.LocalizedItemName(item.Item.BaseItem.Id);
                    ShopManager.Instance.RemoveItem(item);
                }
                return replacementValue;

            case EventEffect.WIN_RARE_ITEM:
                for (int i = 0; i < value; i++)
                {
                    // Each pass makes a new item for the player's level; rare wins ask for rarity
                    // RARE to EPIC, and ordinary wins cap it at RARE.
                    Item newItem = GenerateNewWinRareItem(GameManager.Instance.Game.Level);
                    ShopManager.Instance.AddItem(newItem, 0, PCManager.Instance.EstimatePriceForItem(newItem, 0, false), false);
                    replacementValue += (i != 0 ? ", " : "") + TextManager.LocalizedItemName(newItem.BaseItem.Id);
                }
                return replacementValue;

            case EventEffect.WIN_ITEM:
                for (int i = 0; i < value; i++)
                {
                    Item newItem = GenerateNewWinItem(GameManager.Instance.Game.Level);
                    ShopManager.Instance.AddItem(newItem, 0, PCManager.Instance.EstimatePriceForItem(newItem, 0, false), false);
                    replacementValue += (i != 0 ? ", " : "") + TextManager.LocalizedItemName(newItem.BaseItem.Id);
                }
                return replacementValue;

            case EventEffect.LOSE_CASH:
                // Cash effects move value in money once and add nothing to the description.
                GameManager.Instance.Game.Pay(value);
                return null;

            case EventEffect.WIN_CASH:
                GameManager.Instance.Game.Earn(value);
                return null;

            case EventEffect.LOSE_EMP:
                for (int i = 0; i < value; i++)
                {
                    // The employee list is read again on each pass since LoseEmployee shrinks it;
                    // losing stops when no employee is left.
                    if (ShopManager.Instance.TotalEmployeeList().Count == 0)
                    {
                        break;
                    }
                    Employee emp = ShopManager.Instance.TotalEmployeeList().ElementAt(Utils.getRandomIndexForList(ShopManager.Instance.TotalEmployeeList().Count));
                    replacementValue += (i != 0 ? ", " : "") +  TextManager.GetEmployeeName(emp.EmployeeType);
                    ShopManager.Instance.LoseEmployee(emp);
                }
                return replacementValue;

            case EventEffect.WIN_EMP:
                for (int i = 0; i < value; i++)
                {
                    #region estrazione della posizione a cui potrà lavorare il nuovo employee
                    // There is a 30% chance of an active profile. If the chosen kind has no free
                    // position the other kind is used: passive is checked first, then active, so
                    // when only passive positions are free the result is passive. With both empty
                    // an error is logged and the loop ends, so fewer than value employees can be
                    // hired.
                    bool isNpcActiveProfile = Utils.probabilityCheck(0.3f); // Determina se sarà active or passive
                    List<EmployeeType> availablePassiveEmployeeTypeList = ShopManager.Instance.GetAvailablePassiveEmployeeTypeList();
                    if(isNpcActiveProfile == false && availablePassiveEmployeeTypeList.Count() == 0)
                    {
                        isNpcActiveProfile = true;
                    }
                    List<EmployeeType> availableActiveEmployeeTypeList = ShopManager.Instance.GetAvailableActiveEmployeeTypeList();
                    if (isNpcActiveProfile == true && availableActiveEmployeeTypeList.Count() == 0)
                    {
                        isNpcActiveProfile = false;
                    }

                    if (availablePassiveEmployeeTypeList.Count() == 0 && availableActiveEmployeeTypeList.Count() == 0)
                    {
                        Debug.LogError("Non ci sono posizioni employee disponibili per l'evento");
                        break;
                    }

                    EmployeeType? employeeType = null;
                    if (isNpcActiveProfile)
                    {
                        // Prendi una posizione eleggibile
                        int index = Utils.getRandomIndexForList(availableActiveEmployeeTypeList.Count());
                        employeeType = availableActiveEmployeeTypeList.ElementAt(index);
                    }
                    else
                    {
                        int index = Utils.getRandomIndexForList(availablePassiveEmployeeTypeList.Count());
                        employeeType = availablePassiveEmployeeTypeList.ElementAt(index);
                    }
                    #endregion
                    // The drawn type and profile go to the generator together with the player's
                    // level.
                    Employee newEmp = NPCGeneratorService.generateNewEmployee(isNpcActiveProfile, GameManager.Instance.Game.Level, employeeType);

                    ShopManager.Instance.Hire(newEmp, true);
                    replacementValue += (i != 0 ? ", " : "") + TextManager.GetEmployeeName(newEmp.EmployeeType); 
                }
                return replacementValue;

            case EventEffect.LOSE_SKILL:
                // value is both the amount passed to GetRandomDecreasablePCSKill and the amount
                // subtracted from the chosen skill; the description gets that skill's enum name in
                // lower case.
                PCSkill losableSkill = GameManager.Instance.Game.Pc.GetRandomDecreasablePCSKill(value);
                
                PCManager.Instance.SetSkill(losableSkill, GameManager.Instance.Game.Pc.GetPCSkillValue(losableSkill) - value);
                return losableSkill.ToString().ToLower();

            case EventEffect.WIN_SKILL:
                // Same pattern as LOSE_SKILL, with value added instead of subtracted.
                PCSkill winnableSkill = GameManager.Instance.Game.Pc.GetRandomIncreasablePCSKill(value);

                PCManager.Instance.SetSkill(winnableSkill, GameManager.Instance.Game.Pc.GetPCSkillValue(winnableSkill) + value);
                return winnableSkill.ToString().ToLower();

            case EventEffect.CHANGE_REP:
                GameManager.Instance.ChangeReputation(value);
                return null;
                
            case EventEffect.SELL_FROM_AUCTION:
                // Sells the auctioned item at the auction's selling price, so CurrentAuctionSell
                // must still be set when this runs.
                GameManager.Instance.Sell(GameManager.Instance.Game.CurrentAuctionSell.ItemOnAuction, GameManager.Instance.Game.CurrentAuctionSell.ItemOnAuctionSellingPrice, false, false);

                return null;

            case EventEffect.CHANGE_ITEM_QUALITY:
                List<InventoryItem> allowedInventoryItemList = new List<InventoryItem>();
                // A positive value aims at EXCELLENT, and zero or negative at TERRIBLE. Items
                // already at that quality or under a task are left out, and one of the rest is
                // picked at random. Example: value 1 skips EXCELLENT items.
                Quality targetQuality = (value > 0 ? Quality.EXCELLENT : Quality.TERRIBLE);
                foreach (var inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
                {
                    bool isUnderTask = ShopManager.Instance.GetTaskByItem(inventoryItem) != null;
                    if(inventoryItem.Item.Quality != targetQuality
                        && !isUnderTask)
                    {
                        allowedInventoryItemList.Add(inventoryItem);
                    }
                }
                InventoryItem selectedItem = allowedInventoryItemList.ElementAt(Utils.getRandomIndexForList(allowedInventoryItemList.Count));
                ShopManager.Instance.ChangeItemQuality(selectedItem, value);
                return TextManager.LocalizedItemName(selectedItem.Item.BaseItem.Id);

            case EventEffect.CHANGE_ITEM_QUALITY_ALL:

                // Every item not under a task gets the same quality change; items under a task are
                // left untouched.
                foreach (var inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
                {
                    bool isUnderTask = ShopManager.Instance.GetTaskByItem(inventoryItem) != null;
                    if (!isUnderTask)
                    {
                        ShopManager.Instance.ChangeItemQuality(inventoryItem, value);
                    }
                }
                return null;
        }
        // Effects without a case here change nothing and return null.
        return null;
    }

    // Ritorna un nuovo Item in base al livello del giocatore
    public static Item GenerateNewWinItem(PCLevel progressionLevel)
    {
        // Ordinary item wins are capped at RARE rarity for the given level.
        return ItemGeneratorService.generateNewItemOfMaxRarity(progressionLevel, Rarity.RARE, null, true);
    }
    public static Item GenerateNewWinRareItem(PCLevel progressionLevel)
    {
        // Rare item wins ask for rarity between RARE and EPIC.
        return ItemGeneratorService.generateNewItemOfMinAndMaxRarity(progressionLevel, Rarity.RARE, Rarity.EPIC, null, true);
    }
}
