/*
 * Keeps the player's shop state in one Unity object that survives scene loads: inventory items,
 * passive and active employees, and the employee tasks that link one employee to one inventory
 * item. Nearly every method reads or edits GameManager.Instance.Game.Shop, so a game with a
 * BaseShop must exist before these calls. RemoveItem and LoseEmployee cancel any matching task
 * before removing, and ResolveEmployeeTasks finishes tasks whose Life has run out and returns
 * copies of them. Money moves through GameManager (Pay, Buy, Sell), and ShopAsset sprites follow
 * items as they are added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Share of FinalPrice the police pay per known fake, rounded up: an item with FinalPrice 301
    /// gives ceil(150.5) = 151.
    /// </summary>
    private const float FAKE_SEIZED_REWARD_PERCENTAGE = .5f;

    /// <summary>
    /// Share of a fake's FinalPrice the mafia asks, before GetPriceRoundedByIncrement rounds it.
    /// </summary>
    private const float MAFIA_SOLD_FAKE_PERCENTAGE_PRICE = .5f;

    /// <summary>
    /// Share of a forge's price rise charged as cost: a FinalPrice rise from 1000 to 1400 costs
    /// ceil(0.3 * 400) = 120.
    /// </summary>
    public const float FORGE_COST_PERCENTAGE = .3f;

    /// <summary>
    /// Id passed to FindBaseShop when a new game sets up its first shop.
    /// </summary>
    private static int STARTING_SHOP_ID = 1;

    /// <summary>
    /// Display slot counts per district, picked by GetShownItemsNumber and filled by
    /// RenderItemsInShop.
    /// </summary>
    private static int ITEMS_SHOWN_IN_SUBURB_SHOP = 10;
    private static int ITEMS_SHOWN_IN_COMMERCIAL_SHOP = 9;
    private static int ITEMS_SHOWN_IN_DOWNTOWN_SHOP = 9;
    private static int ITEMS_SHOWN_IN_MAINSTREET_SHOP = 7;

    /// <summary>
    /// Cap per active employee type in EmployeePositionIsFree; each passive type is capped at one
    /// instead.
    /// </summary>
    private static int MAXIMUM_ACTIVE_EMPLOYEES = 2;

    private static ShopManager instance;

    /// <summary>
    /// Sprite names per display slot, rebuilt by RenderItemsInShop; slots left without an item stay
    /// null.
    /// </summary>
    private string[] itemsInShop;
    public string[] ItemsInShop
    {
        get
        {
            return itemsInShop;
        }

        set
        {
            itemsInShop = value;
        }
    }
    /// <summary>
    /// A second ShopManager destroys its own GameObject and returns before DontDestroyOnLoad, so
    /// instance keeps pointing at the first one.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        instance = this;

    }

    public static ShopManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Replaces BaseShop, cash and the inventory list outright; the old list is dropped without
    /// RemoveItem, so no tasks are cancelled and no ShopAsset sprites are removed here.
    /// </summary>
    public void InitializeForNewGame()
    {
        BaseShop shop = DatabaseManager.Instance.GetDataService().FindBaseShop(STARTING_SHOP_ID);
        GameManager.Instance.Game.Shop.BaseShop = shop;
        // 0 asks for the difficulty's starting money (see Game.InitializeCash).
        GameManager.Instance.Game.InitializeCash(0);
        GameManager.Instance.Game.Shop.InventoryList = GenerateStartingItemList();
    }

    /// <summary>
    /// The premium reward item comes first and is priced by expert estimation; the generated items
    /// after it use the normal estimate with arguments 0 and false. All get Payed 0, since the
    /// player paid nothing for them.
    /// </summary>
    private List<InventoryItem> GenerateStartingItemList()
    {
        List<InventoryItem> inventoryItemList = new List<InventoryItem>();

        InventoryItem premiumRewardInventoryItem = new InventoryItem();
        premiumRewardInventoryItem.Item = ItemGeneratorService.generatePremiumRewardStartingItem();
        premiumRewardInventoryItem.Payed = 0;
        premiumRewardInventoryItem.EstimatedPrice = PCManager.EstimatePriceForItemByExpert(premiumRewardInventoryItem.Item);
        inventoryItemList.Add(premiumRewardInventoryItem);

        foreach (Item item in ItemGeneratorService.generateStartingItems())
        {
            InventoryItem inventoryItem = new InventoryItem();
            inventoryItem.Item = item;
            inventoryItem.Payed = 0;
            inventoryItem.EstimatedPrice = PCManager.Instance.EstimatePriceForItem(inventoryItem.Item, 0, false);
            inventoryItemList.Add(inventoryItem);
        }

        return inventoryItemList;
    }

    /// <summary>
    /// -1 marks "no such item", including a null or empty id, and stays distinct from the 0 stored
    /// for starting items.
    /// </summary>
    public int GetPricePaid(string inventoryItemId)
    {
        InventoryItem inventoryItem = GetInventoryItem(inventoryItemId);

        if (inventoryItem != null)
        {
            return inventoryItem.Payed;
        }
        return -1;
    }

    public bool IsInventoryFull()
    {
        // Uses >= so a list that has grown past InventorySize still counts as full.
        return GetNumberOfItemsInInventory() >= GameManager.Instance.Game.Shop.BaseShop.InventorySize;
    }

    public bool IsInventoryEmpty()
    {
        return GetNumberOfItemsInInventory() == 0;
    }

    public int GetNumberOfItemsInInventory()
    {
        return GameManager.Instance.Game.Shop.InventoryList.Count;
    }

    public int GetNumberOfFreeInventorySlots()
    {
        // Goes negative when the list holds more items than InventorySize.
        return GameManager.Instance.Game.Shop.BaseShop.InventorySize - GetNumberOfItemsInInventory();
    }

    public InventoryItem GetInventoryItem(string inventoryId)
    {
        // Linear search by Id returning the first match, or null for a null or empty id or no
        // match.
        if (string.IsNullOrEmpty(inventoryId))
        {
            return null;
        }
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            if (inventoryItem.Id == inventoryId)
            {
                return inventoryItem;
            }
        }
        return null;
    }

    public bool HasItemInInventoryWithAtLeastRarity(Rarity minimumRarity)
    {
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            // Relies on the declared order of Rarity values, so the check means this rarity or
            // higher.
            if (inventoryItem.Item.FinalRarity >= minimumRarity)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasItemInInventoryWithRarity(Rarity rarity)
    {
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            if (inventoryItem.Item.FinalRarity == rarity)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasSellableItemInInventory()
    {
        return GetSellableItemsList(true).Count != 0;
    }
    public bool HasSellableItemInInventoryWithAtLeastRarity(Rarity minimumRarity)
    {
        // Sellable means unlocked and not tied to a task; known fakes are included here.
        List<InventoryItem> sellableItemsWithMinimumRarityList = GetSellableItemsList(true).FindAll(x => x.Item.FinalRarity >= minimumRarity);
        return sellableItemsWithMinimumRarityList != null && sellableItemsWithMinimumRarityList.Count != 0;
    }

    public bool HasKnownFakesInInventory()
    {
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            if (inventoryItem.IdentifiedAsCounterfeit)
            {
                return true;
            }
        }
        return false;
    }
    public bool HasItemsInConditionInInventory(Quality condition)
    {
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            if (inventoryItem.Item.Quality == condition)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasItemsNotTaskedAndNotInCondition(Quality condition)
    {
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            // Finds an item whose quality differs from the given one and that has no task; each
            // GetTaskByItem call scans the whole task list.
            if (inventoryItem.Item.Quality != condition && GetTaskByItem(inventoryItem) == null)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsShopInDistrict(Position district)
    {
        // Compares the district stored on the current BaseShop.
        return GameManager.Instance.Game.Shop.BaseShop.Position == district;
    }

    //Employees
    public bool HasEmployee()
    {
        // Counts passive and active employees together.
        return TotalEmployeeCount() > 0;
    }

    public bool HasEmployee(EmployeeType employeeType)
    {
        return GetEmployeeListByType(employeeType).Count != 0;
    }
    public bool HasAvailableEmployeeSlot()
    {
        // WorkingLocations caps passive and active employees combined.
        return TotalEmployeeCount() < GameManager.Instance.Game.Shop.BaseShop.WorkingLocations;
    }

    public List<Employee> TotalEmployeeList()
    {
        // Builds a new list, passive employees first, then active; adding to or removing from it
        // leaves the shop's two lists unchanged.
        List<Employee> employees = new List<Employee>();
        foreach (Employee passiveEmployee in GameManager.Instance.Game.Shop.PassiveEmployees)
        {
            employees.Add(passiveEmployee);
        }
        foreach (Employee activeEmployee in GameManager.Instance.Game.Shop.ActiveEmployees)
        {
            employees.Add(activeEmployee);
        }
        return employees;
    }
    public int TotalEmployeeCount()
    {
        int count = 0;
        // Counts by walking both lists, giving the sum of their sizes.
        foreach (Employee passiveEmployee in GameManager.Instance.Game.Shop.PassiveEmployees)
        {
            count++;
        }
        foreach (Employee activeEmployee in GameManager.Instance.Game.Shop.ActiveEmployees)
        {
            count++;
        }
        return count;
    }

    public Employee GetEmployee(string employeeId)
    {
        // Searches passive employees before active ones and returns null when no Id matches.
        foreach (Employee employee in TotalEmployeeList())
        {
            if (employee.Id.Equals(employeeId))
            {
                return employee;
            }
        }
        return null;
    }

    public List<Employee> GetEmployeeListByType(EmployeeType employeeType)
    {
        List<Employee> employeeList = new List<Employee>();
        foreach (Employee employee in TotalEmployeeList())
        {
            if (employee.EmployeeType == employeeType)
            {
                employeeList.Add(employee);
            }
        }
        return employeeList;
    }

    public bool ExpertQuickEstimateCheckFake()
    {
        // Each call is an independent roll using the expert's quick-estimate chance.
        return Utils.probabilityCheck(EmployeeTypeMethods.EXPERT_QUICK_ESTIMATE_RECOGNIZE_FAKE_PERCENTAGE);
    }

    public void ExpertEstimate(InventoryItem inventoryItem)
    {
        // Keeps the old estimate, sets the expert price and reveals whether the item is fake;
        // EstimatedByExpert makes later newEstimate calls keep using expert pricing.
        inventoryItem.PreviousEstimatedPrice = inventoryItem.EstimatedPrice;
        inventoryItem.EstimatedPrice = PCManager.EstimatePriceForItemByExpert(inventoryItem.Item);
        inventoryItem.IdentifiedAsCounterfeit = !inventoryItem.Item.Authentic;
        inventoryItem.EstimatedByExpert = true;
    }

    public void GenerateTreasure(InventoryItem inventoryItem, int employeeLevel)
    {
        ItemGeneratorService.AddSpecialFeature(inventoryItem.Item, employeeLevel);
    }

    public void RestoreItem(InventoryItem inventoryItem)
    {
        // Raises Quality by three steps; ChangeItemQuality stops it at VERY_GOOD.
        ChangeItemQuality(inventoryItem, 3);
    }

    public void ChangeItemQuality(InventoryItem inventoryItem, int value)
    {
        // Moves Quality by value steps, negative values lowering it, and clamps it between
        // TERRIBLE and VERY_GOOD; FinalPrice is recalculated before newEstimate so the new
        // estimate sees the new price.
        inventoryItem.Item.Quality = (Quality)Mathf.Clamp((int)inventoryItem.Item.Quality + value, (int)Quality.TERRIBLE, (int)Quality.VERY_GOOD);
        inventoryItem.Item.AssignFinalPrice();
        newEstimate(inventoryItem);
    }

    public int ForgeItem(InventoryItem inventoryItem, int employeeLevel)
    {
        // The FinalPrice before the special feature is kept so the forge cost covers only the
        // change in price. The item is then marked as both inauthentic and a known fake and
        // estimated again. The cost is paid at once and added to Payed, so the item's recorded
        // outlay includes the forge.
        int previousPrice = inventoryItem.Item.FinalPrice;
        GenerateTreasure(inventoryItem, employeeLevel);
        inventoryItem.Item.Authentic = false;
        inventoryItem.IdentifiedAsCounterfeit = true;
        newEstimate(inventoryItem);
        int forgeCost = Mathf.CeilToInt((FORGE_COST_PERCENTAGE * (inventoryItem.Item.FinalPrice - previousPrice)));
        GameManager.Instance.Game.Pay(forgeCost);
        inventoryItem.Payed += forgeCost;
        return forgeCost;
    }

    private void newEstimate(InventoryItem inventoryItem)
    {
        // Keeps the old estimate, then picks expert or normal pricing depending on whether an
        // expert has already estimated this item.
        inventoryItem.PreviousEstimatedPrice = inventoryItem.EstimatedPrice;
        if (inventoryItem.EstimatedByExpert)
        {
            inventoryItem.EstimatedPrice = PCManager.EstimatePriceForItemByExpert(inventoryItem.Item);
        }
        else
        {
            inventoryItem.EstimatedPrice = PCManager.Instance.EstimatePriceForItem(inventoryItem.Item, 0, false);
        }
    }

    //Shops
    public bool UpdateShop(BaseShop baseShop)
    {
        // GameManager.BuyShop does the work; its bool result is passed back unchanged.
        return GameManager.Instance.BuyShop(baseShop);
    }

    //Employee Tasks
    public List<EmployeeTask> ResolveEmployeeTasks()
    {
        // Handles every task whose Life is zero or below: it resolves the task, counts it in
        // GameStats and records a copy for the caller. Tasks with Life above zero are left as they
        // are.
        List<EmployeeTask> resolvedTasks = new List<EmployeeTask>();
        foreach (EmployeeTask employeeTask in GameManager.Instance.Game.Shop.EmployeeTasks)
        {
            if (employeeTask.Life <= 0)
            {
                bool treasure = false;
                InventoryItem inventoryItem = GetInventoryItem(employeeTask.InventoryItemId);
                Employee employee = GetEmployee(employeeTask.EmployeeId);
                // Only an expert working on an item that can hide treasure rolls for it; any other
                // task resolves with treasure false.
                if (employee.EmployeeType == EmployeeType.EXPERT && inventoryItem.Item.CanHaveHiddenTreasure)
                {
                    treasure = employee.CheckForTreasure();
                }

                // ResolveTask applies the work to the item and returns the cost, which is carried
                // into the returned copy.
                int cost = employee.ResolveTask(inventoryItem, treasure);
                GameManager.Instance.Game.GameStats.IncrementEmployeeCompletedTask(employee.EmployeeType);

                // A separate copy is returned because the original tasks are taken out of the shop
                // list right after this loop.
                EmployeeTask resolvedTaskCopy = new EmployeeTask
                {
                    EmployeeId = employeeTask.EmployeeId,
                    InventoryItemId = employeeTask.InventoryItemId,
                    Life = 0
                };
                resolvedTaskCopy.Cost += cost;
                resolvedTaskCopy.Treasure = treasure;
                resolvedTasks.Add(resolvedTaskCopy);
            }
        }

        // Removal happens after the loop, since changing the list inside the foreach would break
        // its enumerator.
        GameManager.Instance.Game.Shop.EmployeeTasks.RemoveAll(x => x.Life <= 0);
        return resolvedTasks;
    }

    public void RemoveTask(EmployeeTask task)
    {
        // Removes this task by reference; a task that is not in the list is ignored.
        GameManager.Instance.Game.Shop.EmployeeTasks.Remove(task);
    }

    public EmployeeTask GetTaskByItem(InventoryItem item)
    {
        // Returns the first task whose InventoryItemId matches, or null.
        foreach (EmployeeTask task in GameManager.Instance.Game.Shop.EmployeeTasks)
        {
            if (task.InventoryItemId.Equals(item.Id))
            {
                return task;
            }
        }
        return null;
    }

    public EmployeeTask GetTaskByEmployee(Employee employee)
    {
        foreach (EmployeeTask task in GameManager.Instance.Game.Shop.EmployeeTasks)
        {
            // Returns the first task whose EmployeeId matches, or null.
            if (task.EmployeeId.Equals(employee.Id))
            {
                return task;
            }
        }
        return null;
    }

    //Only takes into account active employees because of reasons
    public bool ActiveEmployeeHasTask(Employee employee)
    {
        return GetTaskByEmployee(employee) != null;
    }

    public List<Employee> GetTaskableEmployeeList(EmployeeType type)
    {
        List<Employee> taskableEmployeeList = new List<Employee>();
        // Passive employee types never take tasks, so an empty list is returned straight away.
        if (!type.IsEmployeeActive())
        {
            return taskableEmployeeList;
        }
        List<Employee> employeeList = GetEmployeeListByType(type);
        foreach (Employee employee in employeeList)
        {
            // Keeps only employees of this type that have no current task.
            if (!ActiveEmployeeHasTask(employee))
            {
                taskableEmployeeList.Add(employee);
            }
        }
        return taskableEmployeeList;
    }

    //Buying
    public void AddItem(Item item, int pricePaid, int estimatedPrice, bool identifiedAsCounterfeit = false)
    {
        // Adds a new inventory entry with the given paid and estimated prices, then shows its
        // sprite through the first ShopAsset found in the scene.
        InventoryItem inventoryItem = new InventoryItem();
        inventoryItem.Item = item;
        inventoryItem.Payed = pricePaid;
        inventoryItem.EstimatedPrice = estimatedPrice;
        inventoryItem.IdentifiedAsCounterfeit = identifiedAsCounterfeit;
        GameManager.Instance.Game.Shop.InventoryList.Add(inventoryItem);
        FindObjectOfType<ShopAsset>().AddSprite(item);
    }

    public void RemoveRandomItem(int num)
    {
        for (int i = 0; i < num; i++)
        {
            // Checked on each pass, so asking for more removals than there are items simply
            // empties the inventory.
            if (IsInventoryEmpty())
            {
                return;
            }
            // The upper bound of Random.Range on ints is exclusive, so the index is always valid.
            InventoryItem inventoryItem = GameManager.Instance.Game.Shop.InventoryList.ElementAt<InventoryItem>(Random.Range(0, GameManager.Instance.Game.Shop.InventoryList.Count));
            RemoveItem(inventoryItem);
        }
    }

    public void RemoveMostValuableItem()
    {
        if (IsInventoryEmpty())
        {
            return;
        }
        InventoryItem mostValuable = null;
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            // Uses a strict comparison, so on equal FinalPrice the earliest item in the list is
            // removed.
            if (mostValuable == null || inventoryItem.Item.FinalPrice > mostValuable.Item.FinalPrice)
            {
                mostValuable = inventoryItem;
            }
        }
        RemoveItem(mostValuable);
    }

    public void RemoveAllItems()
    {
        if (IsInventoryEmpty())
        {
            return;
        }
        // Loops over a ToList copy because RemoveItem edits the live list.
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList.ToList())
        {
            RemoveItem(inventoryItem);
        }
    }

    public void RemoveAllFakes()
    {
        if (!HasKnownFakesInInventory())
        {
            return;
        }
        // Only items identified as counterfeit are removed; fakes not yet identified stay.
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList.ToList())
        {
            if (inventoryItem.IdentifiedAsCounterfeit)
            {
                RemoveItem(inventoryItem);
            }
        }
    }

    public void RemoveItem(InventoryItem inventoryItemToBeRemoved)
    {
        // Cancels the item's task first, then removes a single entry with a matching Id, searching
        // from the end of the list. The sprite is removed only for unlocked items.
        CancelTask(inventoryItemToBeRemoved);
        for (int i = GameManager.Instance.Game.Shop.InventoryList.Count - 1; i >= 0; i--)
        {
            if (GameManager.Instance.Game.Shop.InventoryList.ElementAt<InventoryItem>(i).Id == inventoryItemToBeRemoved.Id)
            {
                GameManager.Instance.Game.Shop.InventoryList.RemoveAt(i);
                break;
            }
        }
        if (!inventoryItemToBeRemoved.Locked)
        {
            FindObjectOfType<ShopAsset>().RemoveSprite(inventoryItemToBeRemoved.Item);
        }
    }

    //Selling
    public int GetValueOfAllFakesForPolice()
    {
        // Uses the same per-item rounding as SellAllFakesToPolice, so this total matches what
        // selling pays.
        int total = 0;

        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList.ToList())
        {
            if (inventoryItem.IdentifiedAsCounterfeit)
            {
                total += Mathf.CeilToInt(inventoryItem.Item.FinalPrice * FAKE_SEIZED_REWARD_PERCENTAGE);
            }
        }
        return total;
    }

    public void SellAllFakesToPolice()
    {
        // Each known fake is sold separately at half its FinalPrice, rounded up, working from a
        // copy of the list.
        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList.ToList())
        {
            if (inventoryItem.IdentifiedAsCounterfeit)
            {
                GameManager.Instance.Sell(inventoryItem, Mathf.CeilToInt(inventoryItem.Item.FinalPrice * FAKE_SEIZED_REWARD_PERCENTAGE), false, true);
            }
        }
    }
    public int GetPriceOfFakeFromMafia(Item newFake)
    {
        // The price is first rounded to the nearest whole number: a FinalPrice of 999 gives 499.5,
        // which RoundToInt turns into 500. GetPriceRoundedByIncrement then rounds it further.
        return Utils.GetPriceRoundedByIncrement(Mathf.RoundToInt(newFake.FinalPrice * MAFIA_SOLD_FAKE_PERCENTAGE_PRICE), 0, true);
    }

    public void BuyFakeFromMafia(Item newFake, int estimatedPrice)
    {
        // Charges the price from GetPriceOfFakeFromMafia, so the quoted price and the charged
        // price agree.
        GameManager.Instance.Buy(newFake, GetPriceOfFakeFromMafia(newFake), estimatedPrice, true, false);
    }

    //Employee Methods
    public void Hire(Employee employee, bool isFree = false)
    {
        //Fancy logic to deal with different employee lists
        if (employee.EmployeeType.IsEmployeeActive())
        {
            GameManager.Instance.Game.Shop.ActiveEmployees.Add(employee);
            // Hiring or firing an expert or brainwasher updates the daily employee calls.
            if (employee.EmployeeType == EmployeeType.EXPERT || employee.EmployeeType == EmployeeType.BRAINWASHER)
            {
                GameManager.Instance.SetDailyEmployeeCallsAvailable();
            }
        }
        else
        {
            GameManager.Instance.Game.Shop.PassiveEmployees.Add(employee);
        }
        // Cost is charged unless isFree is set.
        if(!isFree)
        {
            GameManager.Instance.Game.Pay(employee.Cost);
        }
    }

    public void Fire(Employee employeeToBeFired)
    {
        //Fancy logic to deal with different employee lists
        if (employeeToBeFired.EmployeeType.IsEmployeeActive())
        {
            for (int i = GameManager.Instance.Game.Shop.ActiveEmployees.Count - 1; i >= 0; i--)
            {
                if (GameManager.Instance.Game.Shop.ActiveEmployees.ElementAt<Employee>(i).Id == employeeToBeFired.Id)
                {
                    GameManager.Instance.Game.Shop.ActiveEmployees.RemoveAt(i);
                    if (employeeToBeFired.EmployeeType == EmployeeType.EXPERT || employeeToBeFired.EmployeeType == EmployeeType.BRAINWASHER)
                    {
                        GameManager.Instance.SetDailyEmployeeCallsAvailable();
                    }
                    return;
                }
            }
        }
        else
        {
            for (int i = GameManager.Instance.Game.Shop.PassiveEmployees.Count - 1; i >= 0; i--)
            {
                if (GameManager.Instance.Game.Shop.PassiveEmployees.ElementAt<Employee>(i).Id == employeeToBeFired.Id)
                {
                    GameManager.Instance.Game.Shop.PassiveEmployees.RemoveAt(i);
                    return;
                }
            }
        }
    }

    public void LoseEmployee(Employee employeeToBeLost)
    {
        // The task is cancelled before the employee is removed, so no task is left pointing at the
        // lost employee.
        CancelTask(employeeToBeLost);
        Fire(employeeToBeLost);
    }

    public void LoseAllEmployeesOfType(EmployeeType employeeType)
    {
        // Loops over a copy because LoseEmployee edits the employee lists.
        foreach (Employee employee in TotalEmployeeList().ToList())
        {
            if (employee.EmployeeType == employeeType)
            {
                LoseEmployee(employee);
            }
        }
    }

    public void LoseAllEmployees()
    {
        if (TotalEmployeeCount() == 0)
        {
            return;
        }
        foreach (Employee employee in TotalEmployeeList().ToList())
        {
            LoseEmployee(employee);
        }
    }

    public void CancelTask(Employee employee)
    {
        // Removes at most one task, the first one found for this employee.
        EmployeeTask employeeTask = GetTaskByEmployee(employee);
        if (employeeTask != null)
        {
            GameManager.Instance.Game.Shop.EmployeeTasks.Remove(employeeTask);
        }
    }

    public void CancelTask(InventoryItem inventoryItem)
    {
        // Removes at most one task, the first one found for this item.
        EmployeeTask employeeTask = GetTaskByItem(inventoryItem);
        if (employeeTask != null)
        {
            GameManager.Instance.Game.Shop.EmployeeTasks.Remove(employeeTask);
        }
    }

    //Method to prevent duplicates
    public bool EmployeePositionIsFree(EmployeeType employeeType)
    {
        // Counts employees of this type across both lists. Active types allow
        // MAXIMUM_ACTIVE_EMPLOYEES and passive types allow one, so with two experts hired this
        // returns false for EXPERT.
        List<Employee> employees = Instance.TotalEmployeeList();
        if (employees == null || employees.Count == 0)
        {
            return true;
        }
        int numberOfPosition = 0;
        for (int i = 0; i < employees.Count; i++)
        {
            if (employees.ElementAt<Employee>(i).EmployeeType == employeeType)
            {
                numberOfPosition++;
            }
        }
        int availablePositions = (employeeType.IsEmployeeActive() ? MAXIMUM_ACTIVE_EMPLOYEES : 1);
        return numberOfPosition < availablePositions;
    }

    public List<EmployeeType> GetAvailablePassiveEmployeeTypeList()
    {
        List<EmployeeType> employeeTypeList = new List<EmployeeType>();
        // Lists passive types that still have a free position, checking ANALYST, CLERK, LUCK and
        // PROFILER in that order.
        if (EmployeePositionIsFree(EmployeeType.ANALYST))
        {
            employeeTypeList.Add(EmployeeType.ANALYST);
        }
        if (EmployeePositionIsFree(EmployeeType.CLERK))
        {
            employeeTypeList.Add(EmployeeType.CLERK);
        }
        if (EmployeePositionIsFree(EmployeeType.LUCK))
        {
            employeeTypeList.Add(EmployeeType.LUCK);
        }
        if (EmployeePositionIsFree(EmployeeType.PROFILER))
        {
            employeeTypeList.Add(EmployeeType.PROFILER);
        }
        return employeeTypeList;
    }

    public List<EmployeeType> GetAvailableActiveEmployeeTypeList()
    {
        List<EmployeeType> employeeTypeList = new List<EmployeeType>();
        // Lists active types that still have a free position, checking RESTORER, EXPERT and
        // BRAINWASHER in that order.
        if (EmployeePositionIsFree(EmployeeType.RESTORER))
        {
            employeeTypeList.Add(EmployeeType.RESTORER);
        }
        if (EmployeePositionIsFree(EmployeeType.EXPERT))
        {
            employeeTypeList.Add(EmployeeType.EXPERT);
        }
        if (EmployeePositionIsFree(EmployeeType.BRAINWASHER))
        {
            employeeTypeList.Add(EmployeeType.BRAINWASHER);
        }
        return employeeTypeList;
    }

    public List<InventoryItem> GetSellableItemsList(bool includeFakes = true)
    {
        List<InventoryItem> sellableItemsList = new List<InventoryItem>();

        foreach (InventoryItem inventoryItem in GameManager.Instance.Game.Shop.InventoryList)
        {
            // Locked items and items with a task are never sellable. When includeFakes is false,
            // only fakes already identified as counterfeit are left out.
            if (!inventoryItem.Locked && GetTaskByItem(inventoryItem) == null)
            {
                if (includeFakes || !inventoryItem.IdentifiedAsCounterfeit)
                {
                    sellableItemsList.Add(inventoryItem);
                }
            }
        }

        return sellableItemsList;
    }

    public InventoryItem GetRandomSellableItem()
    {
        // Returns null when nothing is sellable; otherwise it builds the sellable list again and
        // picks one entry by a random index.
        if (!HasSellableItemInInventory())
        {
            return null;
        }

        List<InventoryItem> sellableItemsList = GetSellableItemsList(true);
        int randomIndex = Utils.getRandomIndexForList(sellableItemsList.Count);

        return sellableItemsList.ElementAt(randomIndex);
    }

    public float GetPercentageOfInventorySellableItems()
    {
        float numberOfSellableItems = GetSellableItemsList(true).Count;
        float inventorySize = GameManager.Instance.Game.Shop.BaseShop.InventorySize;

        // Float division, so 3 sellable items in 12 slots gives 0.25; the result can exceed 1 when
        // the list holds more items than InventorySize.
        return numberOfSellableItems / inventorySize;
    }

    public void RenderItemsInShop(Position position)
    {
        // Puts unlocked items into random display slots, using each item at most once. With 4
        // unlocked items and 7 slots, 3 slots stay null; with 12 items and 10 slots, 2 items are
        // not shown.
        int itemsShown = GetShownItemsNumber(position);
        itemsInShop = new string[itemsShown];
        List<InventoryItem> itemList = GameManager.Instance.Game.Shop.InventoryList.FindAll(x => !x.Locked);
        List<int> indices = new List<int>();
        for (int i = 0; i < itemsShown; i++)
        {
            indices.Add(i);
        }
        while (indices.Count > 0 && itemList.Count > 0)
        {
            int randomItemIndex = Random.Range(0, itemList.Count);
            int randomIndex = Random.Range(0, indices.Count);
            itemsInShop[indices.ElementAt(randomIndex)] = itemList.ElementAt(randomItemIndex).Item.BaseItem.SpriteName;
            itemList.RemoveAt(randomItemIndex);
            indices.RemoveAt(randomIndex);
        }
    }

    private int GetShownItemsNumber(Position position)
    {
        // Maps each of the four districts to its slot count; any other Position returns -1.
        if (position == Position.SUBURB)
        {
            return ITEMS_SHOWN_IN_SUBURB_SHOP;
        }
        if (position == Position.COMMERCIAL_DISTRICT)
        {
            return ITEMS_SHOWN_IN_COMMERCIAL_SHOP;
        }
        if (position == Position.DOWNTOWN)
        {
            return ITEMS_SHOWN_IN_DOWNTOWN_SHOP;
        }
        if (position == Position.MAIN_STREET)
        {
            return ITEMS_SHOWN_IN_MAINSTREET_SHOP;
        }

        return -1;
    }



}
