/*
 * Plays the first days of a game through a HostRun, pressing buttons by their scene paths and
 * reading the texts those paths show, to check hiring, firing, restorer tasks, renting shops,
 * raising skills and locking or trashing items. NewGame sets the random seed and the character,
 * Ads replaces the journal's employee and shop ads and redraws the page, and later helpers find an
 * ad, hire from it, give a restoring job or play a day to its end. Most tests put cash, skills or
 * item quality straight into the Game object, then act through button commands and compare game
 * state and shown texts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The notebook, the employees, the shops for rent and the skills, from the start of the first day.</summary>
public class StaffTests
{
    /// <summary>
    /// Notebook is followed by a page number, 1 or 2, to reach one of the two pages the open
    /// notebook shows; Message ends with a slash so a child name such as Title or Description can
    /// be appended.
    /// </summary>
    private const string Notebook = "TaccuinoWindowCanvas/ElementPosition";
    private const string HireOk = "EmployeeHireWindowCanvas(Clone)/GenericWindow/OkButton", RentOk = "ShopRentWindowCanvas(Clone)/GenericWindow/OkButton";
    private const string TaskOk = "TaskWindowCanvas(Clone)/GenericWindow/TaskButton", Message = "GenericWindowCanvas(Clone)/GenericWindow/";

    /// <summary>A new game through the menu (3 competence, 3 charisma, 2 insight, 2 luck), at its first start of day.</summary>
    private static HostRun NewGame()
    {
        HostRun run = new HostRun("pc");
        // The seed is set after the host starts but before the new game is made, so the game's
        // draws repeat from run to run.
        UnityEngine.Random.InitState(11);
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1", "type Nickname Tester");
        foreach (string skill in new[] { "competence", "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        return run.Do("call CharCustomizationCanvas StartGame", "wait 3");
    }

    /// <summary>The day's journal with these employee and shop ads (and its other ads as drawn).</summary>
    private static void Ads(HostRun run, Employee[] employees, params int[] shopIds)
    {
        // Both ad lists are replaced, not added to, so the journal shows exactly these employees
        // and shops; ClearJournal and PopulatePage then rebuild its articles from the lists.
        Game game = GameManager.Instance.Game;
        game.EmployeeAdList.Clear();
        game.EmployeeAdList.AddRange(employees);
        game.ShopAdList.Clear();
        // Each id is looked up in the data service, so an id passed twice gives two shop ads.
        game.ShopAdList.AddRange(shopIds.Select(id => DatabaseManager.Instance.GetDataService().FindBaseShop(id)));
        run.Do("call StartDayManager ClearJournal", "call AdList PopulatePage", "wait 1");
    }

    private static Employee Emp(EmployeeType type)
    {
        // The active flag comes from the type itself; level and cost are then set to 1 and the
        // matching final cost, so a hire charges the same amount in every run (100 for the luck
        // employee, as the hiring test expects).
        Employee employee = NPCGeneratorService.generateNewEmployee(type.IsEmployeeActive(), PCLevel.NOVICE, type);
        employee.Level = 1;
        employee.Cost = employee.GetFinalCost();
        return employee;
    }

    private static string PathOf(Component c)
    {
        List<string> names = new List<string>();
        // Walks from the component's object up to the root, putting each name first, so a leaf C
        // under A/B yields "A/B/C".
        for (Transform t = c.transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
        return string.Join("/", names);
    }

    /// <summary>The journal's ad of this employee.</summary>
    private static string AdOf(Employee employee)
    {
        // Single throws unless exactly one journal ad holds this employee; the "@EmployeeAdAsset"
        // suffix names the component, as in the other path@Component calls.
        return PathOf(Object.FindObjectsOfType<EmployeeAdAsset>().Single(a => a.Employee == employee)) + "@EmployeeAdAsset";
    }

    /// <summary>
    /// GameObject.Find returns null for a missing path and GetComponent then throws, so a wrong
    /// path fails the test here.
    /// </summary>
    private static string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    private static Button ButtonAt(string path) { return GameObject.Find(path).GetComponent<Button>(); }

    private static void Refused(string button, string reason)
    {
        // A refusal is a button that cannot be pressed and whose own label gives the reason in
        // place of the action.
        Assert.False(ButtonAt(button).interactable);
        Assert.Equal(reason, Shown(button));
    }

    private static void Hire(HostRun run, Employee employee)
    {
        // The final OkButton dismisses the window that a successful hire opens.
        run.Do("call " + AdOf(employee) + " AdButton", "call EmployeeHireWindowCanvas OkButton", "wait 1", "call GenericWindow OkButton");
    }

    /// <summary>Opens the shop and sends every customer away until the day ends, then goes on to the next start of day.</summary>
    private static void PlayDay(HostRun run)
    {
        // After opening, each round turns the current customer away and closes the trade window;
        // the 40-round cap ends the loop if the director never reaches EndDay, and the last
        // assertion then fails instead of the test hanging.
        run.Do("call StartDayCanvass OpenButton", "wait 12");
        Animator director = GameObject.Find("MainGameDirector").GetComponent<Animator>();
        for (int i = 0; i < 40 && director.CurrentStateName != "EndDay"; i++)
            run.Do("call NPCBaloon NoDealButton", "call EndTradeWindow OkButton", "wait 10");
        run.Do("call EndDayManager ContinueButton", "wait 3");
        Assert.Equal("StartDay", director.CurrentStateName);
    }

    [Fact]
    public void HiringFromAnAdPaysTheEmployeeAndAddsItsSkillBonus()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        Employee luck = Emp(EmployeeType.LUCK);
        Ads(run, new[] { luck });
        int cash = game.Cash;

        run.Do("call " + AdOf(luck) + " AdButton");
        Assert.Equal(TextManager.HireEmployee(), Shown(HireOk));
        run.Do("call EmployeeHireWindowCanvas OkButton", "wait 1");

        Assert.Equal(TextManager.NewEmployee(luck), Shown(Message + "Description"));
        Assert.Same(luck, game.Shop.PassiveEmployees.Single());
        // This level-1 luck employee costs 100; afterwards the ad is marked as taken and the one
        // working place is filled.
        Assert.Equal(cash - 100, game.Cash);
        EmployeeAdAsset ad = Object.FindObjectsOfType<EmployeeAdAsset>().Single();
        Assert.True(ad.XText.activeSelf);
        Assert.False(ad.AdButtonObject.activeSelf);
        Assert.Equal("1/1", Shown("TableGameInfo/InventoryEmployees"));

        run.Do("call GenericWindow OkButton", "call GameInfo PCButton", "wait 2");
        // The employee's +1 joins the 2 luck picked at creation, shown as "2 (+1)" and counted as
        // 3.
        Assert.Equal("2 (+1)", Shown(Notebook + "2/PCSkills(Clone)/LuckValue"));
        Assert.Equal(3, PCManager.Instance.GetCurrentSkill(PCSkill.LUCK));
    }

    [Fact]
    public void FiringFromTheNotebookEmptiesTheWorkingPlace()
    {
        HostRun run = NewGame();
        Employee luck = Emp(EmployeeType.LUCK);
        Ads(run, new[] { luck });
        Hire(run, luck);

        run.Do("call GameInfo EmployeeButton", "wait 2");
        // At the start of the day the employee's record offers firing.
        Assert.Equal(TextManager.FireEmployee(), Shown(Notebook + "1/EmployeeRecord(Clone)/EmployeeButton"));
        run.Do("call EmployeeRecord EmployeeButton", "wait 1", "call EmployeeFireWindowCanvas OkButton", "wait 1");

        Assert.Empty(ShopManager.Instance.TotalEmployeeList());
        Assert.Equal(TextManager.NoHiredEmployees(), Shown(Notebook + "1/ListEmpty(Clone)"));
        Assert.Equal("0/1", Shown("TableGameInfo/InventoryEmployees"));
        // Firing removes the bonus: luck is back to the 2 picked at creation.
        Assert.Equal(2, PCManager.Instance.GetCurrentSkill(PCSkill.LUCK));
    }

    /// <summary>Opens the inventory at the item's page and gives its restorer the job.</summary>
    private static void Restore(HostRun run, int index)
    {
        run.Do("call TaccuinoWindowCanvas InventoryButton", "wait 1");
        // The notebook shows two items per page: index / 2 NextPage calls reach the page, and
        // index % 2 + 1 picks its first or second slot, so index 1 is the first page's second slot
        // and index 3 the second page's second slot.
        for (int page = 0; page < index / 2; page++) run.Do("call TaccuinoWindowCanvas NextPage");
        run.Do("call " + Notebook + (index % 2 + 1) + "/InventoryItemRecord(Clone)@InventoryItemRecord TaskButton RESTORER", "wait 1");
        Assert.Equal(TextManager.BeginTask(), Shown(TaskOk));
        run.Do("call TaskWindow TaskButton", "wait 1");
    }

    [Fact]
    public void ARestorerTaskLosesADayEachStartOfDayAndResolvesWithItsWindow()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        Employee restorer = Emp(EmployeeType.RESTORER);
        Ads(run, new[] { restorer });
        Hire(run, restorer);
        InventoryItem item = game.Shop.InventoryList[1];
        // The quality is lowered and the price reassigned before the task cost is read, since the
        // cost is taken from this item.
        item.Item.Quality = Quality.BAD;
        item.Item.AssignFinalPrice();
        int cost = restorer.GetTaskCost(item.Item);
        int cash = game.Cash;

        run.Do("call GameInfo InventoryButton", "wait 2");
        Restore(run, 1);
        EmployeeTask task = game.Shop.EmployeeTasks.Single();
        // The job lasts two starts of day and is paid up front, the amount also recorded on the
        // item as Payed.
        Assert.Equal(2, task.Life);
        Assert.Equal(cash - cost, game.Cash);
        Assert.Equal(cost, item.Payed);
        run.Do("call TaccuinoWindowCanvas ExitWindow", "wait 2");

        PlayDay(run);
        // One day later one day of life is left and no result window has opened; the second day
        // ends the task, with the item at VERY_GOOD and the big window reporting the job.
        Assert.Equal(1, task.Life);
        Assert.Null(GameObject.Find("GenericBigWindowCanvas(Clone)"));
        PlayDay(run);
        Assert.Empty(game.Shop.EmployeeTasks);
        Assert.Equal(Quality.VERY_GOOD, item.Item.Quality);
        Assert.Equal(TextManager.JobDone(), Shown("GenericBigWindowCanvas(Clone)/GenericWindow/Title"));
        Assert.Equal(1, game.GameStats.GetStats(GameStatType.RESTORER_TASKS_COMPLETED).GameTotal);
    }

    [Fact]
    public void StoppingATaskFromTheTableFreesTheEmployeeWithoutARefund()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        Employee restorer = Emp(EmployeeType.RESTORER);
        Ads(run, new[] { restorer });
        Hire(run, restorer);
        // A TERRIBLE item gives the restorer something to work on.
        game.Shop.InventoryList[0].Item.Quality = Quality.TERRIBLE;
        run.Do("call GameInfo InventoryButton", "wait 2");
        Restore(run, 0);
        int cash = game.Cash;

        // The shop is open: the table's notebook corner opens the notebook.
        run.Do("call TaccuinoWindowCanvas ExitWindow", "wait 2", "call StartDayCanvass OpenButton", "wait 3", "call TableGameInfo InventoryButton", "wait 2");
        // The table's animator is in TaccuinoMGOut while the notebook is open over the open shop,
        // and back at TaccuinoMGIn once it is closed.
        Animator table = GameObject.Find("TableGameInfo").GetComponent<Animator>();
        Assert.Equal("TaccuinoMGOut", table.CurrentStateName);
        run.Do("call TaccuinoWindowCanvas EmployeeButton", "wait 1");
        string record = Notebook + "1/EmployeeRecord(Clone)";
        Assert.Equal(TextManager.StopTask(), Shown(record + "/EmployeeButton"));
        run.Do("call EmployeeRecord EmployeeButton", "wait 1", "call EmployeeStopTaskWindowCanvas OkButton", "wait 1");

        Assert.Empty(game.Shop.EmployeeTasks);
        // Stopping returns no money: cash is compared with its value after the job was paid.
        Assert.Equal(cash, game.Cash);
        Assert.Empty(GameObject.Find(record).GetComponentsInChildren<Slider>());
        // Firing waits for the start of the day.
        Refused(record + "/EmployeeButton", TextManager.FireEmployee());
        // The restorer is free for a new task again, though firing stays refused until the next
        // start of day.
        Assert.Single(ShopManager.Instance.GetTaskableEmployeeList(EmployeeType.RESTORER));
        run.Do("call TaccuinoWindowCanvas ExitWindow", "wait 2");
        Assert.Equal("TaccuinoMGIn", table.CurrentStateName);
        Assert.True(ButtonAt("TableGameInfo/InventoryButton").interactable);
    }

    [Fact]
    public void RentingAShopFromItsAdMovesTheGameThere()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        // 10000 covers the 6000 rent of shop 3; renting also adds 2 fame, and the new shop shows
        // room for 14 items and 2 working places.
        game.Earn(10000);
        Ads(run, new Employee[0], 3);
        int cash = game.Cash, fame = game.FamePoints;

        run.Do("call ShopForRentAdAsset AdButton", "wait 1");
        Assert.Equal(TextManager.ShopRentButton(), Shown(RentOk));
        run.Do("call ShopRentWindowCanvas OkButton", "wait 1");

        Assert.Equal(3, game.Shop.BaseShop.Id);
        Assert.Equal(cash - 6000, game.Cash);
        Assert.Equal(fame + 2, game.FamePoints);
        Assert.Equal(TextManager.NewShop(), Shown(Message + "Description"));
        Assert.True(Object.FindObjectOfType<ShopForRentAdAsset>().XText.activeSelf);
        Assert.Equal("6/14", Shown("TableGameInfo/InventorySize"));
        Assert.Equal("0/2", Shown("TableGameInfo/InventoryEmployees"));
        run.Do("call GenericWindow OkButton", "call GameInfo WorldButton", "wait 2");
        Assert.Equal(TextManager.GenerateCurrentShopDescription(game.Shop), Shown(Notebook + "1/ShopWorldDetails(Clone)/ShopDetailsDescription"));

        // At the day's end the first shop rented brings the first shop achievement; the second waits for the last shop.
        ((HashSet<string>)typeof(Steamworks.SteamUserStats).GetField("achievements", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // The achievements set is emptied right before this day end, so whatever is found
        // afterwards was unlocked by it.
        run.Do("call MainGameDirector GoToEndDay", "wait 2", "call EndDayManager ContinueButton", "wait 2");
        Steamworks.SteamUserStats.GetAchievement("YOUR_SHOP_1_ACHIEVEMENT_ID", out bool firstTier);
        Steamworks.SteamUserStats.GetAchievement("YOUR_SHOP_2_ACHIEVEMENT_ID", out bool secondTier);
        Assert.True(firstTier);
        Assert.False(secondTier);
    }

    [Fact]
    public void AShopForRentPagePutsTheAdsItDrawsInItsSlots()
    {
        HostRun run = new HostRun();
        // Seed 3 makes what the eight pages draw repeatable; the test needs only one of them to
        // place an ad in its first slot, and no prefab may be left at the scene root.
        UnityEngine.Random.InitState(3);
        for (int i = 0; i < 8; i++) run.Do("add Page" + i + "@ShopForRentAdList");
        Assert.Contains(Enumerable.Range(0, 8), i => GameObject.Find("Page" + i + "/ShopAdPosition1/ShopAdPrefab(Clone)") != null);
        Assert.Null(GameObject.Find("/ShopAdPrefab(Clone)"));
    }

    [Fact]
    public void RaisingASkillChargesItsPriceAndCanReachTheNextLevel()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        game.Pc.Luck = 5;
        // Earn tops cash up to exactly 32000, the price shown for raising luck from 5, so the
        // raise leaves 0.
        game.Earn(32000 - game.Cash);
        Assert.Equal(13, game.FamePoints);
        run.Do("call GameInfo PCButton", "wait 2");
        string skills = Notebook + "2/PCSkills(Clone)/";
        Assert.Equal(TextManager.PCSkillIncrementButtonPrefix() + Utils.GetLocalizedStringForNumber(32000), Shown(skills + "luckButton"));
        Assert.True(ButtonAt(skills + "luckButton").interactable);

        run.Do("call PCSkillsManager ButtonPressed luck", "call ConfirmSkillIncrementWindowCanvas OkButton", "wait 1");

        Assert.Equal(6, game.Pc.Luck);
        Assert.Equal(0, game.Cash);
        // Reaching 6 luck moves the player to APPRENTICE; the success message comes first, and the
        // level window appears only after it is dismissed.
        Assert.Equal(PCLevel.APPRENTICE, game.Level);
        Assert.Equal("6 (+0)", Shown(skills + "LuckValue"));
        Assert.False(ButtonAt(skills + "luckButton").interactable);
        Assert.StartsWith(PCLevelMethods.GetLocalizedDescription(PCLevel.APPRENTICE) + "\n", Shown(Notebook + "1/PCInfo(Clone)/currentLevelObject/FillMask/FillArea"));
        Assert.Equal(TextManager.SkillIncrementSuccess(PCSkillMethods.getLocalizedDescription(PCSkill.LUCK)), Shown(Message + "Description"));
        run.Do("call GenericWindow OkButton", "wait 1");
        Assert.Equal(TextManager.NextLevelReachedTitle(), Shown(Message + "Title"));
    }

    [Fact]
    public void LockingHidesAnItemFromTheShelvesAndTrashingThrowsItAway()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        InventoryItem first = game.Shop.InventoryList[0];
        string sprite = first.Item.BaseItem.SpriteName;
        // ItemsInShop holds sprite names, so the item is checked on the shelves by its sprite.
        Assert.Contains(sprite, ShopManager.Instance.ItemsInShop);
        run.Do("call GameInfo InventoryButton", "wait 2");

        run.Do("call InventoryItemRecord LockItemButton", "wait 1");
        Assert.True(first.Locked);
        // A locked item leaves the shelves and the sellable list; a second press unlocks it and
        // shelves it again.
        Assert.DoesNotContain(sprite, ShopManager.Instance.ItemsInShop);
        Assert.DoesNotContain(first, ShopManager.Instance.GetSellableItemsList());
        run.Do("call InventoryItemRecord LockItemButton", "wait 1");
        Assert.False(first.Locked);
        Assert.Contains(sprite, ShopManager.Instance.ItemsInShop);

        run.Do("call InventoryItemRecord TrashItemButton", "wait 1");
        Assert.Equal(TextManager.TrashItemTitle(), Shown("TrashItemWindowCanvas(Clone)/GenericWindow/Title"));
        run.Do("call TrashItemWindowCanvas OkButton", "wait 1");
        Assert.DoesNotContain(first, game.Shop.InventoryList);
        // Trashing drops the six starting items to five of ten, and the first record now shows the
        // item that moved to the front.
        Assert.Equal("5/10", Shown("TableGameInfo/InventorySize"));
        Assert.Equal(TextManager.ToUpperCaseFirstLetter(game.Shop.InventoryList[0].Item.Description), Shown(Notebook + "1/InventoryItemRecord(Clone)/description"));

        // Closed, the notebook gives the journal and its buttons back.
        run.Do("call TaccuinoWindowCanvas ExitWindow", "wait 2");
        Assert.Null(GameObject.Find("TaccuinoWindowCanvas"));
        // With the notebook closed, the journal's animator is back at PopIn and its inventory
        // button works again.
        Assert.Equal("PopIn", GameObject.Find("StartDayCanvass").GetComponent<Animator>().CurrentStateName);
        Assert.True(ButtonAt("StartDayCanvass/GameInfo/InventoryButton").interactable);
    }

    [Fact]
    public void WithoutTheCashTheHireTheRentTheJobAndTheSkillAreRefused()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        Employee restorer = Emp(EmployeeType.RESTORER), expert = Emp(EmployeeType.EXPERT);
        Ads(run, new[] { restorer, expert }, 2);
        Hire(run, restorer);
        game.Shop.InventoryList[0].Item.Quality = Quality.TERRIBLE;
        // Paying all but 1 after the restorer's hire leaves cash at 1, so the hire, the rent and
        // the task below are refused for money and the skill button is disabled.
        game.Pay(game.Cash - 1);

        run.Do("call " + AdOf(expert) + " AdButton");
        Refused(HireOk, TextManager.NotEnoughMoney());
        run.Do("call EmployeeHireWindowCanvas CancelButton", "call ShopForRentAdAsset AdButton");
        Refused(RentOk, TextManager.NotEnoughMoney());
        run.Do("call ShopRentWindowCanvas CancelButton", "call GameInfo InventoryButton", "wait 2");
        run.Do("call " + Notebook + "1/InventoryItemRecord(Clone)@InventoryItemRecord TaskButton RESTORER", "wait 1");
        Refused(TaskOk, TextManager.NotEnoughMoney());
        run.Do("call TaccuinoWindowCanvas PCButton", "wait 1");
        Assert.False(ButtonAt(Notebook + "2/PCSkills(Clone)/luckButton").interactable);
        // The refusals took nothing: still one employee and the starting shop 1.
        Assert.Single(ShopManager.Instance.TotalEmployeeList());
        Assert.Equal(1, game.Shop.BaseShop.Id);
    }

    [Fact]
    public void WorkingPlacesLimitHiringAndTheShopsThatCanBeRented()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        game.Earn(20000);
        Employee luck = Emp(EmployeeType.LUCK), luck2 = Emp(EmployeeType.LUCK), clerk = Emp(EmployeeType.CLERK);
        // Shop 1 has a single working place; shop 3, rented with the added 20000, has two.
        Ads(run, new[] { luck, luck2, clerk }, 3);
        Hire(run, luck);

        // One working place, taken.
        run.Do("call " + AdOf(clerk) + " AdButton");
        Refused(HireOk, TextManager.NotEnoughWorkingLocations());
        run.Do("call EmployeeHireWindowCanvas CancelButton", "call ShopForRentAdAsset AdButton", "call ShopRentWindowCanvas OkButton", "wait 1", "call GenericWindow OkButton");
        Assert.Equal(3, game.Shop.BaseShop.Id);

        // Two places now, but a passive kind is one of a kind.
        int cash = game.Cash;
        run.Do("call " + AdOf(luck2) + " AdButton", "call EmployeeHireWindowCanvas OkButton", "wait 1");
        Assert.Equal(TextManager.AlreadyHaveEmployee(false), Shown("MultipleEmployeeNotAllowedWindowCanvas(Clone)/GenericWindow/Description"));
        // The second luck employee is turned away with a window, and no cash is taken.
        Assert.DoesNotContain(luck2, game.Shop.PassiveEmployees);
        Assert.Equal(cash, game.Cash);
        run.Do("call GenericWindow OkButton", "call EmployeeHireWindowCanvas CancelButton", "wait 1");
        Hire(run, clerk);
        Assert.Equal("2/2", Shown("TableGameInfo/InventoryEmployees"));

        // Two employees don't fit back into a one-place shop.
        game.ShopAdList.Add(DatabaseManager.Instance.GetDataService().FindBaseShop(2));
        run.Do("call StartDayManager ClearJournal", "call AdList PopulatePage", "wait 1");
        ShopForRentAdAsset smaller = Object.FindObjectsOfType<ShopForRentAdAsset>().Single(a => a.NewShop.Id == 2);
        run.Do("call " + PathOf(smaller) + "@ShopForRentAdAsset AdButton");
        Refused(RentOk, TextManager.NotEnoughWorkingLocations());
    }

    [Fact]
    public void ASkillStopsAtItsMaximum()
    {
        HostRun run = NewGame();
        Game game = GameManager.Instance.Game;
        // Insight is set one below the maximum and exactly that step's price is earned, so the
        // button starts out pressable.
        game.Pc.SetPCSkillValue(PCSkill.INSIGHT, PC.MAXIMUM_SKILL_VALUE - 1);
        int price = PCManager.Instance.GetSkillIncrementPrice(PC.MAXIMUM_SKILL_VALUE - 1);
        game.Earn(price);
        run.Do("call GameInfo PCButton", "wait 2");
        string button = Notebook + "2/PCSkills(Clone)/insightButton";
        Assert.True(ButtonAt(button).interactable);

        run.Do("call PCSkillsManager ButtonPressed insight", "call ConfirmSkillIncrementWindowCanvas OkButton", "wait 1");

        Assert.Equal(PC.MAXIMUM_SKILL_VALUE, game.Pc.Insight);
        // At the maximum the price is -1, and the button shows the maximum-reached text instead of
        // a price.
        Assert.Equal(-1, PCManager.Instance.GetSkillIncrementPrice(game.Pc.Insight));
        Assert.False(ButtonAt(button).interactable);
        Assert.Equal(TextManager.MaxPCSkillLevelReached(), Shown(button));
    }
}
