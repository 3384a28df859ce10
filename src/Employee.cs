using System;
using UnityEngine;

/// <summary>
/// A hired (or advertised) employee: who they are, their type and their level (1 to 3). Passive
/// types add their level to the player's skill of that type; active types take tasks on inventory
/// items (EXPERT, RESTORER, FORGER) or give daily charges (EXPERT calls, BRAINWASHER uses).
/// Cost is paid at hiring and again every week with the shop's costs.
/// The id is made once, with the employee, and is kept by the save.
/// </summary>
[Serializable]
public class Employee
{
    public const int MINIMUM_LEVEL = 1;
    public const int MAXIMUM_LEVEL = 3;

    private const int PASSIVE_EMPLOYEE_BASE_COST = 100;
    private const int EXPERT_BASE_COST = 150;
    private const int RESTORER_BASE_COST = 150;
    private const int BRAINWASHER_BASE_COST = 200;
    private const int FORGER_BASE_COST = 250;
    /// <summary>
    /// Cost multiplier by level: index 0 is level 1.
    /// </summary>
    private static readonly int[] LEVEL_COST_MULTIPLIER = { 1, 3, 8 };

    /// <summary>
    /// Share of the base item's price charged to estimate an item, and to restore it by one
    /// quality step.
    /// </summary>
    private const float ESTIMATE_COST_PERCENTAGE = 0.1f;
    private const float RESTORE_COST_PERCENTAGE_PER_QUALITY_STEP = 0.1f;
    /// <summary>
    /// Each level above the first takes this share off the task cost.
    /// </summary>
    private const float TASK_COST_DISCOUNT_PER_LEVEL = 0.2f;

    private const int ESTIMATE_TASK_DAYS = 2;
    private const int RESTORE_TASK_DAYS = 1;
    private const int FORGE_TASK_DAYS = 3;
    private const int MINIMUM_TASK_DAYS = 1;

    private const float TREASURE_PROBABILITY_PER_LEVEL = 0.1f;

    [SerializeField]    private string id = Guid.NewGuid().ToString();
    [SerializeField]    private Generality generality = null;
    [SerializeField]    private EmployeeType employeeType = EmployeeType.CLERK;
    [SerializeField]    private int level = MINIMUM_LEVEL;
    [SerializeField]    private int cost = 0;

    public string Id { get => id; }
    public Generality Generality { get => generality; set => generality = value; }
    public EmployeeType EmployeeType { get => employeeType; set => employeeType = value; }
    public int Level { get => level; set => level = value; }
    public int Cost { get => cost; set => cost = value; }

    /// <summary>
    /// Top-level employees belong to the premium version.
    /// </summary>
    public bool PremiumOnly
    {
        get { return level >= MAXIMUM_LEVEL; }
    }

    /// <summary>
    /// The cost for this type and level, e.g. a level 2 expert costs 150 * 3 = 450.
    /// </summary>
    public int GetFinalCost()
    {
        int baseCost;
        switch (employeeType)
        {
            case EmployeeType.EXPERT:
                baseCost = EXPERT_BASE_COST;
                break;
            case EmployeeType.RESTORER:
                baseCost = RESTORER_BASE_COST;
                break;
            case EmployeeType.BRAINWASHER:
                baseCost = BRAINWASHER_BASE_COST;
                break;
            case EmployeeType.FORGER:
                baseCost = FORGER_BASE_COST;
                break;
            default:
                baseCost = PASSIVE_EMPLOYEE_BASE_COST;
                break;
        }
        return baseCost * LEVEL_COST_MULTIPLIER[GetLevelIndex()];
    }

    /// <summary>
    /// What the player pays to start a task on the item. Estimating costs a share of the base
    /// item's price; restoring costs a share per quality step up to VERY_GOOD; forging is paid when
    /// it is done (ShopManager.ForgeItem), so it costs nothing to start. Higher levels are cheaper.
    /// </summary>
    public int GetTaskCost(Item item)
    {
        float taskCost;
        switch (employeeType)
        {
            case EmployeeType.EXPERT:
                taskCost = item.BaseItem.Price * ESTIMATE_COST_PERCENTAGE;
                break;
            case EmployeeType.RESTORER:
                taskCost = item.BaseItem.Price * RESTORE_COST_PERCENTAGE_PER_QUALITY_STEP * GetQualityStepsToRestore(item);
                break;
            default:
                return 0;
        }
        taskCost *= 1f - TASK_COST_DISCOUNT_PER_LEVEL * GetLevelIndex();
        return Utils.GetPriceRoundedByIncrement(Mathf.CeilToInt(taskCost), 0, true);
    }

    /// <summary>
    /// Days the task on the item takes. Estimating and forging take longer on rarer items,
    /// restoring takes a day per quality step; each level above the first saves a day, down to one.
    /// </summary>
    public int GetTaskLife(Item item)
    {
        int rarityDays = ((int)item.FinalRarity - (int)Rarity.COMMON) / 2;
        int days;
        switch (employeeType)
        {
            case EmployeeType.EXPERT:
                days = ESTIMATE_TASK_DAYS + rarityDays;
                break;
            case EmployeeType.RESTORER:
                days = RESTORE_TASK_DAYS * GetQualityStepsToRestore(item);
                break;
            case EmployeeType.FORGER:
                days = FORGE_TASK_DAYS + rarityDays;
                break;
            default:
                days = MINIMUM_TASK_DAYS;
                break;
        }
        return Mathf.Max(days - GetLevelIndex(), MINIMUM_TASK_DAYS);
    }

    /// <summary>
    /// Whether the expert finds a hidden special feature: 10% per level.
    /// </summary>
    public bool CheckForTreasure()
    {
        return Utils.probabilityCheck(TREASURE_PROBABILITY_PER_LEVEL * level);
    }

    /// <summary>
    /// Carries out the finished task on the item and returns what it cost on completion. An expert
    /// adds the found treasure first, so the estimate includes it; a restorer brings the item to
    /// the top quality; a forger adds a special feature and charges for it.
    /// </summary>
    public int ResolveTask(InventoryItem inventoryItem, bool treasure)
    {
        switch (employeeType)
        {
            case EmployeeType.EXPERT:
                if (treasure)
                {
                    ShopManager.Instance.GenerateTreasure(inventoryItem, level);
                }
                ShopManager.Instance.ExpertEstimate(inventoryItem);
                return 0;
            case EmployeeType.RESTORER:
                ShopManager.Instance.RestoreItem(inventoryItem);
                return 0;
            case EmployeeType.FORGER:
                return ShopManager.Instance.ForgeItem(inventoryItem, level);
            default:
                Debug.LogError("ResolveTask - employee type " + employeeType + " has no task");
                return 0;
        }
    }

    /// <summary>
    /// Expert calls this employee gives each day: one per level.
    /// </summary>
    public int GetCallExpertPerDay()
    {
        return employeeType == EmployeeType.EXPERT ? level : 0;
    }

    /// <summary>
    /// Brainwash uses this employee gives each day: one per level.
    /// </summary>
    public int GetBrainwashPerDay()
    {
        return employeeType == EmployeeType.BRAINWASHER ? level : 0;
    }

    private int GetLevelIndex()
    {
        return Mathf.Clamp(level, MINIMUM_LEVEL, MAXIMUM_LEVEL) - MINIMUM_LEVEL;
    }

    private static int GetQualityStepsToRestore(Item item)
    {
        return Mathf.Max((int)Quality.VERY_GOOD - (int)item.Quality, 0);
    }

    public override string ToString()
    {
        return string.Format("[Employee: Id={0}, Type={1}, Level={2}, Cost={3}]", id, employeeType, level, cost);
    }
}
