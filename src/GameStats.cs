/*
 * Keeps game statistics as a map from GameStatType to GameStatValues and creates each entry the
 * first time it is asked for. Pay and Earn update the expense or earnings total together with a
 * shared BALANCE. The item sold and bought methods update counts, price totals, maximum price,
 * identified fakes, per-rarity counts, deals and, optionally, customers. The daily and weekly
 * resets, like ToString, touch only stats that have already been created.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStats
{
    /// <summary>
    /// Uses the concrete dictionary subclass declared at the end of this file as the field type.
    /// </summary>
    [SerializeField]    private GameStatSerializableDictionary stats = new GameStatSerializableDictionary();

    /// <summary>
    /// Reading a stat adds an empty entry when the key is missing, so GetStats never fails on a new
    /// type. From then on that type is included in resets and in ToString.
    /// </summary>
    public GameStatValues GetStats(GameStatType statType)
    {
        if (!stats.ContainsKey(statType))
        {
            stats[statType] = new GameStatValues();
        }
        return stats[statType];
    }

    /// <summary>
    /// GetStats writes to the map only when a key is missing. Every key in this loop already
    /// exists, so the map is not changed while it is enumerated.
    /// </summary>
    public void ResetDailyStats()
    {
        foreach (GameStatType stat in stats.Keys)
        {
            GetStats(stat).ResetDaily();
        }
    }

    public void ResetWeeklyStats()
    {
        foreach (GameStatType stat in stats.Keys)
        {
            GetStats(stat).ResetWeekly();
        }
    }

    /// <summary>
    /// Expenses grow by the amount and BALANCE shrinks by it. For example, Earn(500) then Pay(200)
    /// leaves EARNINGS 500, EXPENSES 200 and BALANCE 300.
    /// </summary>
    public void Pay(int value)
    {
        GetStats(GameStatType.EXPENSES).Increase(value);
        GetStats(GameStatType.BALANCE).Increase(-value);
    }

    public void Earn(int value)
    {
        GetStats(GameStatType.EARNINGS).Increase(value);
        GetStats(GameStatType.BALANCE).Increase(value);
    }

    /// <summary>
    /// Selling a LEGENDARY item for 800, identified as fake, with the customer served adds 1 to
    /// ITEMS_SOLD and 800 to ITEMS_SOLD_EARNINGS. It raises ITEMS_SOLD_MAX_PRICE only if 800
    /// exceeds the current maximum. It also adds 1 each to ITEMS_SOLD_FAKE_IDENTIFIED,
    /// ITEMS_SOLD_LEGENDARY, DEALS and CUSTOMERS.
    /// </summary>
    public void IncrementItemsSold(int price, Rarity itemRarity, bool isIdentifiedAsFake, bool customerServed)
    {
        GetStats(GameStatType.ITEMS_SOLD).Increase(1);
        GetStats(GameStatType.ITEMS_SOLD_EARNINGS).Increase(price);
        GetStats(GameStatType.ITEMS_SOLD_MAX_PRICE).CheckAndIncrementMaximumValue(price);
        if (isIdentifiedAsFake)
        {
            GetStats(GameStatType.ITEMS_SOLD_FAKE_IDENTIFIED).Increase(1);
        }
        // Only RARE, EPIC, LEGENDARY and MYTHIC have counters. Any other rarity updates no rarity
        // stat.
        switch (itemRarity)
        {
            case Rarity.RARE: GetStats(GameStatType.ITEMS_SOLD_RARE).Increase(1);break;
            case Rarity.EPIC: GetStats(GameStatType.ITEMS_SOLD_EPIC).Increase(1); break;
            case Rarity.LEGENDARY: GetStats(GameStatType.ITEMS_SOLD_LEGENDARY).Increase(1); break;
            case Rarity.MYTHIC: GetStats(GameStatType.ITEMS_SOLD_MYTHIC).Increase(1); break;
        }
        // Every sale counts as a deal, but a customer is counted only when customerServed is set.
        IncrementDeals();
        if (customerServed)
        {
            IncrementCustomers();
        }
    }

    /// <summary>
    /// Mirrors IncrementItemsSold, using the bought counters and the price as an expense. Every
    /// purchase also counts as a deal, and the customer count depends on customerServed.
    /// </summary>
    public void IncrementItemsBought(int price, Rarity itemRarity, bool isIdentifiedAsFake, bool customerServed)
    {
        GetStats(GameStatType.ITEMS_BOUGHT).Increase(1);
        GetStats(GameStatType.ITEMS_BOUGHT_EXPENSES).Increase(price);
        GetStats(GameStatType.ITEMS_BOUGHT_MAX_PRICE).CheckAndIncrementMaximumValue(price);
        if (isIdentifiedAsFake)
        {
            GetStats(GameStatType.ITEMS_BOUGHT_FAKE_IDENTIFIED).Increase(1);
        }
        switch (itemRarity)
        {
            case Rarity.RARE: GetStats(GameStatType.ITEMS_BOUGHT_RARE).Increase(1); break;
            case Rarity.EPIC: GetStats(GameStatType.ITEMS_BOUGHT_EPIC).Increase(1); break;
            case Rarity.LEGENDARY: GetStats(GameStatType.ITEMS_BOUGHT_LEGENDARY).Increase(1); break;
            case Rarity.MYTHIC: GetStats(GameStatType.ITEMS_BOUGHT_MYTHIC).Increase(1); break;
        }
        IncrementDeals();
        if (customerServed)
        {
            IncrementCustomers();
        }
    }

    public void IncrementCustomers()
    {
        GetStats(GameStatType.CUSTOMERS).Increase(1);
    }

    public void IncrementPeople(int value)
    {
        GetStats(GameStatType.TOTAL_PEOPLE).Increase(value);
    }

    public void IncrementDeals()
    {
        GetStats(GameStatType.DEALS).Increase(1);
    }

    public void IncrementNoDeals()
    {
        GetStats(GameStatType.NO_DEALS).Increase(1);
    }

    /// <summary>
    /// Each of the four handled employee types adds one to its own completed-task counter. Any
    /// other type throws a UnityException, so a new employee type needs a case here.
    /// </summary>
    public void IncrementEmployeeCompletedTask(EmployeeType employeeType)
    {
        switch (employeeType)
        {
            case EmployeeType.EXPERT: GetStats(GameStatType.EXPERT_TASKS_COMPLETED).Increase(1); break;
            case EmployeeType.RESTORER: GetStats(GameStatType.RESTORER_TASKS_COMPLETED).Increase(1); break;
            case EmployeeType.BRAINWASHER: GetStats(GameStatType.BRAINWASHER_TASKS_COMPLED).Increase(1); break;
            case EmployeeType.FORGER: GetStats(GameStatType.FORGER_TASKS_COMPLETED).Increase(1); break;
            default:
                throw new UnityException("EmployeeType " + employeeType + " not handled in IncrementEmployeeCompletedTask");
        }
    }

    /// <summary>
    /// isWindow picks the DIRECT_EVENTS or JOURNAL_EVENTS family. Each call adds one to that
    /// family's total and one to exactly one of its positive or negative counters.
    /// </summary>
    public void IncrementEvents(bool isWindow, bool isPositive)
    {
        if (isWindow)
        {
            GetStats(GameStatType.DIRECT_EVENTS).Increase(1);
            if (isPositive)
            {
                GetStats(GameStatType.DIRECT_EVENTS_POSITIVE).Increase(1);
            }
            else
            {
                GetStats(GameStatType.DIRECT_EVENTS_NEGATIVE).Increase(1);
            }
        }
        else
        {
            GetStats(GameStatType.JOURNAL_EVENTS).Increase(1);
            if (isPositive)
            {
                GetStats(GameStatType.JOURNAL_EVENTS_POSITIVE).Increase(1);
            }
            else
            {
                GetStats(GameStatType.JOURNAL_EVENTS_NEGATIVE).Increase(1);
            }
        }
    }

    /// <summary>
    /// Lists only the stats created so far, one line each, in the map's key order.
    /// </summary>
    public override string ToString()
    {
        string sAll = "";
        foreach (GameStatType stat in stats.Keys)
        {
            sAll += stat + " - " + GetStats(stat).ToString() + "\n";
        }
        return "[GameStats: \n" + sAll + "]";
    }
}

/// <summary>
/// This non-generic subclass gives the stats field in GameStats a concrete, serializable type.
/// </summary>
[Serializable]
public class GameStatSerializableDictionary : SerializableDictionary<GameStatType, GameStatValues>
{
}
