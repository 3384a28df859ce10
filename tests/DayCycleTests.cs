/*
 * Drives the game through its host as a player would, one command string after another through
 * HostRun.Do, and checks what each step leaves in Game, the shop, the customer queue and the
 * on-screen texts. The helpers build on each other: NewGame reaches day 1's start, OpenShop seeds
 * Unity's random generator and opens the shop, NextAtCounter polls for the customer at the front,
 * and NoDealDay uses both to empty a whole day. The rule tests call TradeService directly on
 * customers built by Customer, reseeding the generator for each case. Tests that continue a game
 * start a second HostRun on the first one's data path, after clearing SaveService's private
 * _persistentDataPaths.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The day cycle through the host: start of day, the customers and their trades, end of day, saving
/// and continuing, winning and losing; then the trade and week rules it rests on. Where the game
/// draws at random the test seeds the draw right before the step it looks at.
/// </summary>
public class DayCycleTests
{
    /// <summary>
    /// Reads the game through GameManager.Instance on each access, so after a new HostRun it
    /// returns that run's game rather than one captured earlier.
    /// </summary>
    private static Game Game { get { return GameManager.Instance.Game; } }

    private static void ForgetPersistentPaths()
    {
        // Sets SaveService's private static _persistentDataPaths to null by reflection. A static
        // field outlives a HostRun within the test process, so every new run in this file is
        // preceded by this call.
        typeof(SaveService).GetField("_persistentDataPaths", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>A new game from the menu: ten skill points spent, a nickname, then day 1's start.</summary>
    private static HostRun NewGame(string dataPath = null, bool editor = false)
    {
        ForgetPersistentPaths();
        HostRun run = new HostRun(editor: editor, dataPath: dataPath);
        // StartGame is called with false, then the character screen gets its ten increments: three
        // competence, three charisma, two insight and two luck. The counter-offer rules below
        // depend on this charisma.
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 2");
        foreach (string skill in new[] { "competence", "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        // The final wait lets the run reach day 1's start, which the first test checks through the
        // director's StartDay state.
        run.Do("type Nickname Tester", "call CharCustomizationCanvas StartGame", "wait 3");
        return run;
    }

    /// <summary>Opens the shop (the seed fixes the day's queue) and lets the first customer walk to the counter.</summary>
    private static NPCAsset OpenShop(HostRun run, int seed)
    {
        // Seeding right before the open sign fixes the day's queue for each run. The tests rely on
        // this: seed 5 puts a seller first and seed 3 a buyer.
        UnityEngine.Random.InitState(seed);
        run.Do("call StartDayCanvass OpenButton", "wait 1");
        return NextAtCounter(run);
    }

    private static NPCAsset NextAtCounter(HostRun run)
    {
        // Polls up to 30 times, one wait each, while the director still reports the main game. It
        // returns null when the day has left the main game or when no customer reached position 0
        // within those waits, and callers read null as the end of the day.
        for (int i = 0; i < 30 && MainGameDirector.Instance.IsMainGame(); i++)
        {
            var queue = NPCQueue.Instance.VisibleCustomerQueue;
            // Only the front customer counts, and only once its ActualPosition is 0, so a customer
            // still walking up is waited for.
            if (queue.Count > 0 && queue[0].ActualPosition == 0) return queue[0];
            run.Do("wait 1");
        }
        return null;
    }

    /// <summary>Opens the shop and sends every customer away (a story character gets its first
    /// answer until it leaves); the day ends on its own.</summary>
    private static void NoDealDay(HostRun run, int seed)
    {
        NPCAsset customer = OpenShop(run, seed);
        while (customer != null)
        {
            // A story character is answered with its first choice. Every other customer is
            // scanned, refused and has its end-of-trade window closed, and then NextAtCounter
            // waits for whoever comes next until it returns null.
            if (customer.Info.Npc.Type == NPCType.RECURRENT) run.Do("call NPCBaloon ChoiceButton 0", "wait 1");
            else run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas OkButton", "call NPCBaloon NoDealButton", "call EndTradeWindow OkButton", "wait 1");
            customer = NextAtCounter(run);
        }
        // One more wait after the last customer lets the game reach the end of day, which callers
        // assert as GamePhase.EndDay.
        run.Do("wait 1");
    }

    private static void LetsDeal(HostRun run)
    {
        // Opens the scan window, closes it and starts the haggle, leaving the trade controls ready
        // for Offer.
        run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas OkButton", "call NPCBaloon LetsDealButton", "wait 1");
    }

    private static void Offer(HostRun run, int price)
    {
        // The field is selected, filled and its OnEndEdit called before CounterOfferButton, the
        // same edit-then-click order a player follows.
        run.Do("select TableControls/CounterOfferDisplay/InputField", "type TableControls/CounterOfferDisplay/InputField " + price, "call CounterOfferDisplay OnEndEdit", "call TradeControls CounterOfferButton");
    }

    /// <summary>
    /// Returns a fresh folder name on each call (a GUID in N format, without dashes), so tests that
    /// save never share a data path.
    /// </summary>
    private static string TempData() { return Path.Combine(Path.GetTempPath(), "daycycle-" + Guid.NewGuid().ToString("N")); }

    /// <summary>
    /// Text of the UI Text on the named object. GameObject.Find returns null for a missing or
    /// inactive object, so this throws in that case.
    /// </summary>
    private static string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// Localized text for a key, so asserts compare against what the game shows without fixing a
    /// language.
    /// </summary>
    private static string Key(string key) { return Localization.LocalizationService.Instance.GetTextByKey(key); }

    #region The day's jobs

    [Fact]
    public void TheDayStartsWithTheJournalAndTheOpenSignOpensTheShop()
    {
        HostRun run = NewGame();

        Assert.Equal("CB_MainGame", run.Scene);
        Assert.Equal("StartDay", GameObject.Find("MainGameDirector").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(1, Game.Day);
        Assert.Equal("1", Shown("StartDayCanvass/DailyJournal/CalendarDayValue"));
        Assert.Equal("1", Shown("StartDayCanvass/DailyJournal/CalendarWeekValue"));
        // Every slot of the journal holds an ad; dummy articles fill what the real ads leave.
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("JournalArticle").Length);
        // The six ad lists must add up to the ten articles counted above, so every shown article
        // has exactly one list entry.
        Assert.Equal(10, Game.EmployeeAdList.Count + Game.ShopAdList.Count + Game.EventAdList.Count + Game.RewardAdList.Count
            + Game.AuctionAdList.Count + Game.DummyAdList.Count);
        Assert.Equal("OPEN", Shown("StartDayCanvass/Cartello/OpenButton/Text"));
        // One of the open tutorial windows must carry the start-of-day tip text in its
        // description.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TutorialWindowCanvas>(),
            w => w.transform.Find("GenericWindow/Description").GetComponent<Text>().text == TextManager.TutorialTipText(TutorialTip.START_DAY));

        NPCAsset first = OpenShop(run, 3);

        Assert.Equal(GamePhase.MainGame, Game.GamePhase);
        Assert.Null(GameObject.Find("StartDayCanvass"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("JournalArticle"));
        Assert.InRange(NPCQueue.Instance.TotalCustomerQueue.Count, 1, Game.Shop.BaseShop.MaximumQueueSize);
        // Once at the counter, the front customer's starting speech is what the balloon shows.
        Assert.Equal(first.Info.NpcStartingSpeech, Shown("NPCBaloon/speech"));
    }

    [Fact]
    public void BuyingFromASellerPaysAndAddsTheItem()
    {
        HostRun run = NewGame();
        NPCAsset seller = OpenShop(run, 5);
        Assert.Equal(NPCType.SELLER, seller.Info.Npc.Type);
        int cash = Game.Cash, items = ShopManager.Instance.GetNumberOfItemsInInventory();
        // The offer is the seller's FinalPrice after Utils.GetPriceRoundedByIncrement. The asserts
        // below expect this same value to be paid and recorded as Payed.
        int price = Utils.GetPriceRoundedByIncrement(seller.Info.Npc.FinalPrice, 0, true);

        LetsDeal(run);
        Offer(run, price);

        Assert.True(TradeManager.Instance.TradeService.Trade.Deal);
        Assert.Equal(cash - price, Game.Cash);
        Assert.Equal(items + 1, ShopManager.Instance.GetNumberOfItemsInInventory());
        Assert.Contains(Game.Shop.InventoryList, i => i.Item == seller.Info.Npc.Item && i.Payed == price);
        Assert.Equal(1, Game.GameStats.GetStats(GameStatType.ITEMS_BOUGHT).DailyTotal);
        Assert.Equal(Key("tradeDealTitle"), Shown("EndTradeWindowCanvas(Clone)/GenericWindow/EndTradeTitle"));
        // The cash difference is read after a short wait. By then the InventoryCash animator is in
        // ShowDifference, and the text shows the price with a minus sign.
        run.Do("wait 0.2");
        Assert.Equal("-" + Utils.GetLocalizedStringForNumber(price), Shown("TableGameInfo/InventoryCash/DifferenceText"));
        Assert.Equal("ShowDifference", GameObject.Find("TableGameInfo/InventoryCash").GetComponent<Animator>().CurrentStateName);

        run.Do("call EndTradeWindow OkButton", "wait 1");
        // Closing the end-of-trade window removes the seller from the whole queue, not only from
        // the counter.
        Assert.DoesNotContain(NPCQueue.Instance.TotalCustomerQueue, i => i.Id == seller.Info.Id);
    }

    [Fact]
    public void SellingToABuyerEarnsAndRemovesTheItem()
    {
        HostRun run = NewGame();
        NPCAsset buyer = OpenShop(run, 3);
        Assert.Equal(NPCType.BUYER, buyer.Info.Npc.Type);
        // The wanted item is looked up before the trade, because after the sale GetInventoryItem
        // returns null for its id.
        InventoryItem wanted = ShopManager.Instance.GetInventoryItem(buyer.Info.Npc.InventoryId);
        int cash = Game.Cash;
        // Rounded with the flag false, where the seller test passes true, and the buyer is offered
        // exactly this amount.
        int price = Utils.GetPriceRoundedByIncrement(buyer.Info.Npc.FinalPrice, 0, false);

        LetsDeal(run);
        Offer(run, price);

        Assert.Equal(cash + price, Game.Cash);
        Assert.Null(ShopManager.Instance.GetInventoryItem(wanted.Id));
        Assert.Equal(1, Game.GameStats.GetStats(GameStatType.ITEMS_SOLD).DailyTotal);
        // The balloon shows the accepted-offer text built for this buyer and price.
        Assert.Equal(TextManager.AcceptedOffer(buyer.Info.Npc, price, false, true), Shown("NPCBaloon/speech"));
    }

    [Fact]
    public void AnInsultingOfferAndThenNoDealSendsTheCustomerAway()
    {
        HostRun run = NewGame();
        NPCAsset seller = OpenShop(run, 5);
        int cash = Game.Cash, items = ShopManager.Instance.GetNumberOfItemsInInventory();
        LetsDeal(run);

        // An offer of 1 marks the trade as insulting while leaving the haggle open: neither Deal
        // nor NoDeal is set. The seller's own Offer is what the balloon and the current price
        // show.
        Offer(run, 1);
        Trade trade = TradeManager.Instance.TradeService.Trade;
        Assert.True(trade.WtfAreUKiddingMe);
        Assert.False(trade.Deal || trade.NoDeal);
        Assert.Equal(string.Format(Key("baloonBadCounterOffer"), Utils.GetLocalizedStringForMoney(trade.Offer)), Shown("NPCBaloon/speech"));
        Assert.Equal(Utils.GetLocalizedStringForMoney(trade.Offer), Shown("ItemDetails/ItemDescription/CurrentPrice"));

        run.Do("call TradeControls NoDealButton");
        Assert.Equal(Key("tradeNoDealTitle"), Shown("EndTradeWindowCanvas(Clone)/GenericWindow/EndTradeTitle"));
        Assert.Equal(1, Game.GameStats.GetStats(GameStatType.NO_DEALS).DailyTotal);
        Assert.Equal(cash, Game.Cash);
        Assert.Equal(items, ShopManager.Instance.GetNumberOfItemsInInventory());
        run.Do("call EndTradeWindow OkButton", "wait 1");
        // NotSame on FirstOrDefault also holds when the visible queue is empty after the seller
        // has gone.
        Assert.NotSame(seller, NPCQueue.Instance.VisibleCustomerQueue.FirstOrDefault());
    }

    [Fact]
    public void TheLastCustomerSentBackInTheQueueComesBackBeforeTheDayEnds()
    {
        HostRun run = NewGame();
        NPCAsset customer = OpenShop(run, 5);
        // Every customer but one is sent away, so customer ends as the last one at the counter.
        while (NPCQueue.Instance.TotalCustomerQueue.Count > 1)
        {
            run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas OkButton", "call NPCBaloon NoDealButton", "call EndTradeWindow OkButton", "wait 1");
            customer = NextAtCounter(run);
        }

        // With no one behind it, sending the last customer back must not end the day. The same
        // customer returns to the counter and the phase stays MainGame.
        run.Do("call NPCQueue GoBackInQueue", "wait 1");
        Assert.Equal(customer.Info.Id, NextAtCounter(run)?.Info.Id);
        Assert.Equal(GamePhase.MainGame, Game.GamePhase);
    }

    [Fact]
    public void TheScannerShowsTheCustomerAndTheExpertsEstimateSpendsACall()
    {
        HostRun run = NewGame();
        // An expert is hired before the shop opens, so the scan window can offer a call.
        ShopManager.Instance.Hire(NPCGeneratorService.generateNewEmployee(true, Game.Level, EmployeeType.EXPERT), true);
        int calls = Game.CallExpertAvailable;
        NPCAsset seller = OpenShop(run, 5);

        // Calling the expert and picking the right option spends one call. The estimate then
        // appears both in TradeManager and at the end of the scanned item's description, and the
        // call button stops being interactable.
        run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas CallExpertButton", "call CallExpertWindowCanvas ExpertRightButton");
        Assert.Equal(calls - 1, Game.CallExpertAvailable);
        Assert.True(seller.Info.ExpertCalled);
        Assert.Equal(seller.Info.PcItemEstimatedPrice, TradeManager.Instance.EstimatedPrice);
        Assert.EndsWith(Utils.GetLocalizedStringForMoney(seller.Info.PcItemEstimatedPrice), Shown("ScanWindowCanvas(Clone)/ScanDetails/ItemDescription"));
        Assert.False(GameObject.Find("ScanWindowCanvas(Clone)/CallExpertButton").GetComponent<Button>().interactable);

        // Scanning the customer shows its full name. It also shows the very sprite its appearance
        // uses, found under Appearance by the NPC's sex.
        run.Do("call ScanWindowCanvas OkButton", "call ScanControls ScanNPC");
        Assert.Equal(seller.Info.Npc.Generality.getFullName(), Shown("ScanWindowCanvas(Clone)/ScannedNPCName"));
        Sprite body = seller.transform.Find("Appearance/" + seller.Info.Npc.Generality.Sex + "/Body").GetComponent<SpriteRenderer>().sprite;
        Assert.NotNull(body);
        Assert.Same(body, GameObject.Find("ScanWindowCanvas(Clone)").GetComponentsInChildren<Image>().Single(i => i.name == "ScannedBody").sprite);
    }

    [Fact]
    public void AStoryCharacterTalksAndABrainwashSpendsTheDaysCharge()
    {
        // Editor mode is passed only here, together with setting NPCQueue's encounterIdToTest to 3
        // before the shop opens.
        HostRun run = NewGame(editor: true);
        ShopManager.Instance.Hire(NPCGeneratorService.generateNewEmployee(true, Game.Level, EmployeeType.BRAINWASHER), true);
        int charges = Game.BrainwashAvailable;
        run.Do("set NPCQueue encounterIdToTest 3");
        NPCAsset customer = OpenShop(run, 5);
        // Ordinary customers ahead of the story character are refused straight from the balloon,
        // without scanning.
        while (customer.Info.Npc.Type != NPCType.RECURRENT)
        {
            run.Do("call NPCBaloon NoDealButton", "call EndTradeWindow OkButton", "wait 1");
            customer = NextAtCounter(run);
        }
        Assert.Equal(Key("encounterBaloon10"), Shown("NPCBaloon/speech"));
        Assert.Equal(Key("encounterChoice15"), Shown("NPCBaloon/choiceButton0"));
        Assert.NotNull(GameObject.Find("NPCBaloon/brainwashButton"));

        // The brainwash answer spends one of the day's charges, opens the brainwash canvas and
        // moves the dialogue on. The canvas is gone again after three seconds.
        run.Do("call NPCBaloon BrainwashButton");
        Assert.NotNull(GameObject.Find("BrainwashCanvas(Clone)"));
        Assert.Equal(charges - 1, Game.BrainwashAvailable);
        Assert.Equal(Key("encounterBaloon13"), Shown("NPCBaloon/speech"));
        Assert.Equal(Key("encounterChoice20"), Shown("NPCBaloon/choiceButton0"));
        run.Do("wait 3");
        Assert.Null(GameObject.Find("BrainwashCanvas(Clone)"));

        // The first choice then ends the encounter, leaving no active encounter (-1) and the
        // character out of the visible queue.
        run.Do("call NPCBaloon ChoiceButton 0", "wait 1");
        Assert.Equal(-1, Game.ActiveEncounterId);
        Assert.DoesNotContain(NPCQueue.Instance.VisibleCustomerQueue, c => c == customer);
    }

    [Fact]
    public void TheLastDayOfTheWeekPaysTheRentAndTheWagesOnce()
    {
        string data = TempData();
        HostRun run = NewGame(data);
        ShopManager.Instance.Hire(NPCGeneratorService.generateNewEmployee(true, Game.Level, EmployeeType.EXPERT), true);
        // The expected charge for day 7 is the shop's weekly price plus the cost of the one hired
        // employee.
        int costs = Game.Shop.BaseShop.WeeklyPrice + Game.Shop.ActiveEmployees[0].Cost;
        int cash = Game.Cash;
        // Days 1 to 6 are closed with no deals, each seeded by its own day number. None of them
        // charges anything or shows the weekly stats, and after the sixth continue Game.Day is 7.
        for (int day = 1; day <= 6; day++)
        {
            NoDealDay(run, day);
            Assert.Equal(GamePhase.EndDay, Game.GamePhase);
            Assert.False(GameObject.Find("EndDayCanvas").transform.Find("WeeklyStats").gameObject.activeSelf);
            run.Do("call EndDayManager ContinueButton", "wait 2");
        }
        Assert.Equal(cash, Game.Cash);

        // Day 7 is the week's last: its end charges the costs and shows them in the weekly stats
        // panel.
        NoDealDay(run, 7);

        Assert.Equal(7, Game.Day);
        Assert.Equal(cash - costs, Game.Cash);
        Assert.True(GameObject.Find("EndDayCanvas/WeeklyStats").activeSelf);
        Assert.EndsWith(Utils.GetLocalizedStringForMoney(costs), Shown("EndDayCanvas/WeeklyStats/weeklyCostsText"));
        Assert.EndsWith(Utils.GetLocalizedStringForMoney(costs), Shown("EndDayCanvas/WeeklyStats/weeklyExpenseText"));

        // The end of the day was saved before the charge: continued from there, it is charged once.
        ForgetPersistentPaths();
        run = new HostRun(dataPath: data).Do("wait 1", "call MainMenuManager ContinueGame false", "wait 3");
        Assert.Equal("EndDay", GameObject.Find("MainGameDirector").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(cash - costs, Game.Cash);
        run.Do("call EndDayManager ContinueButton", "wait 2");
        Assert.Equal(8, Game.Day);
        Assert.Equal(GamePhase.StartDay, Game.GamePhase);
        // Moving on to day 8 starts a new week, and its expenses total starts at 0.
        Assert.Equal(0, Game.GameStats.GetStats(GameStatType.EXPENSES).WeeklyTotal);
    }

    [Fact]
    public void AGameSavedDuringTheDayContinuesWithTheCustomersLeft()
    {
        string data = TempData();
        HostRun run = NewGame(data);
        // Seed 8 fixes the day's queue. The first customer is refused, so the queue checked after
        // continuing is shorter than the one the day started with.
        NPCAsset first = OpenShop(run, 8);
        run.Do("call NPCBaloon LetsSeeButton", "call ScanWindowCanvas OkButton", "call NPCBaloon NoDealButton", "call EndTradeWindow OkButton");
        // These are the ids still to come, in queue order, taken right after the refusal. Nothing
        // here saves explicitly, so the continued game sees what the game itself wrote during the
        // day.
        string[] left = NPCQueue.Instance.TotalCustomerQueue.Select(i => i.Id).ToArray();
        int cash = Game.Cash;
        Assert.DoesNotContain(first.Info.Id, left);

        ForgetPersistentPaths();
        HostRun again = new HostRun(dataPath: data);
        again.Do("wait 1", "call MainMenuManager ContinueGame false", "wait 3");

        Assert.Equal("CB_MainGame", again.Scene);
        Assert.Equal("MainGame", GameObject.Find("MainGameDirector").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(cash, Game.Cash);
        // The continued queue has the same ids in the same order, and its front customer is the
        // next one at the counter.
        Assert.Equal(left, NPCQueue.Instance.TotalCustomerQueue.Select(i => i.Id).ToArray());
        Assert.Equal(left[0], NextAtCounter(again).Info.Id);
    }

    [Fact]
    public void EnoughCashWinsAndTheInfiniteModeGoesOn()
    {
        HostRun run = NewGame();
        // Earning CASH_TO_WIN on day 1 makes that day's end a win; seed 7 only fixes the day's
        // customers.
        Game.Earn(GameManager.CASH_TO_WIN);
        NoDealDay(run, 7);

        run.Do("call EndDayManager ContinueButton", "wait 2");

        Assert.Equal("DA_EndGameWin", run.Scene);
        Assert.Equal(TextManager.WinConditionCashDescription(), Shown("EndGameWinCanvas/Description"));
        // The saved game already carries InfiniteMode while the win screen is shown.
        Assert.True(SaveService.LoadGame().InfiniteMode);

        // Continuing from the win screen and accepting the infinite-mode window returns to the end
        // of day 1, and from there the game goes on to day 2.
        run.Do("call EndGameLinks ContinueGame false", "call InfiniteModeWindowCanvas OkButton", "wait 3");
        Assert.Equal("CB_MainGame", run.Scene);
        Assert.Equal(GamePhase.EndDay, Game.GamePhase);
        run.Do("call EndDayManager ContinueButton", "wait 2");
        Assert.Equal(2, Game.Day);
        Assert.Equal(GamePhase.StartDay, Game.GamePhase);
    }

    [Fact]
    public void AnEmptyTillIsHelpedOutUntilTheChargesRunOutThenTheGameIsLost()
    {
        HostRun run = NewGame();
        // Paying the whole cash empties the till before the first day ends.
        Game.Pay(Game.Cash);
        NoDealDay(run, 7);
        run.Do("call EndDayManager ContinueButton", "wait 3");

        Assert.Equal(2, Game.Day);
        // Instead of a loss, the next day starts with PRE_FAIL_HELP_CASH_AMOUNT in the till and
        // one charge fewer than PRE_FAIL_HELP_STARTING_CHARGES_NUMBER, with the pre-fail help
        // window shown.
        Assert.Equal(GameManager.PRE_FAIL_HELP_CASH_AMOUNT, Game.Cash);
        Assert.Equal(GameManager.PRE_FAIL_HELP_STARTING_CHARGES_NUMBER - 1, Game.PreFailCashTimesAvailable);
        Assert.Equal(TextManager.PreFailHelpTitle(), Shown("GenericBigWindowCanvas(Clone)/GenericWindow/Title"));

        while (Game.PreFailCashAvailable) Game.PreFailHelp();
        // With the remaining charges spent through PreFailHelp, the till is emptied once more, so
        // the next empty till cannot be helped.
        Game.Pay(Game.Cash);
        NoDealDay(run, 8);
        run.Do("call EndDayManager ContinueButton", "wait 2");

        // With no charge left, the game goes to the lose scene and no savegame exists any more.
        Assert.Equal("DB_EndGameLose", run.Scene);
        Assert.Equal(TextManager.LoseConditionCashDescription(), Shown("EndGameLoseCanvas/Description"));
        Assert.False(SaveService.SavegameExists());
    }

    #endregion

    #region The rules

    /// <summary>A patient customer without greed whose limit is finalPrice.</summary>
    private static NPC Customer(NPCType type, int finalPrice, int competence = 0, Item item = null)
    {
        // The NPC is generated as a seller with the given item and only then gets the wanted type,
        // so a buyer built here also carries that item.
        NPC npc = NPCGeneratorService.generateNewNPC(Game.Level, NPCType.SELLER, item);
        npc.Type = type;
        npc.FinalPrice = finalPrice;
        npc.Greed = 0;
        npc.Impatient = false;
        npc.Competence = competence;
        // A generated item is made authentic so it cannot be found fake. An item passed in keeps
        // whatever authenticity the caller set, as the fake test needs.
        if (item == null) npc.Item.Authentic = true;
        return npc;
    }

    [Fact]
    public void CounterOffersMeetTheCustomerOrMoveItsPriceTowardThePlayer()
    {
        NewGame();
        // Charisma 3: a customer bears prices up to 23% worse than its own.
        for (int seed = 1; seed <= 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // A seller offered exactly its own price of 1000 deals at 1000, for each of the 20
            // seeds.
            TradeService seller = new TradeService(Customer(NPCType.SELLER, 1000), 1000);
            seller.counterOffer(1000);
            Assert.True(seller.Trade.Deal);
            Assert.Equal(1000, seller.Trade.Offer);

            TradeService buyer = new TradeService(Customer(NPCType.BUYER, 1000), 1000);
            // Asking 2000 of a buyer whose price is 1000 is twice its limit, far past what it
            // bears. It is insulted and counters between 1000 and 1050.
            buyer.counterOffer(2000);
            Assert.True(buyer.Trade.WtfAreUKiddingMe);
            Assert.InRange(buyer.Trade.Offer, 1000, 1050);

            seller = new TradeService(Customer(NPCType.SELLER, 1000), 1000);
            // 900 is 10% below the seller's 1000, inside what it bears (down to 770), so it is no
            // insult. The seller may accept at 900, walk away, or counter between 900 and 1000.
            seller.counterOffer(900);
            Trade trade = seller.Trade;
            Assert.False(trade.WtfAreUKiddingMe);
            if (!trade.Deal && !trade.NoDeal) Assert.InRange(trade.Offer, 900, 1000);
            if (trade.Deal) Assert.Equal(900, trade.Offer);
        }
    }

    [Fact]
    public void APatientCustomerHearsOneOfferBeforeTheLastCallWhichClosesTheHaggle()
    {
        NewGame();
        int lastCalls = 0;
        for (int seed = 1; seed <= 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            TradeService trade = new TradeService(Customer(NPCType.SELLER, 1000), 1000);
            // At the threshold (770) the customer never accepts and only walks away on a last call.
            trade.counterOffer(770);
            Assert.False(trade.Trade.LastCall || trade.Trade.Deal || trade.Trade.NoDeal);
            while (!trade.Trade.LastCall && !trade.Trade.NoDeal) trade.counterOffer(770);
            // The same 770 offer is repeated until the customer makes a last call or walks away,
            // and seeds that end in a walk-away are skipped.
            if (trade.Trade.NoDeal) continue;
            lastCalls++;
            int offer = trade.Trade.Offer, count = trade.Trade.OfferCount;
            // Repeating the customer's own last-call price does not count as a new offer and does
            // not close a deal.
            trade.counterOffer(offer);
            Assert.Equal(count, trade.Trade.OfferCount);
            Assert.False(trade.Trade.Deal);
        }
        // At least half of the 20 seeds must reach a last call rather than a walk-away.
        Assert.InRange(lastCalls, 10, 20);
    }

    [Fact]
    public void OnlyABuyerLooksForAFakeAndACompetentOneAlwaysFindsIt()
    {
        NewGame();
        InventoryItem stock = ShopManager.Instance.GetRandomSellableItem();
        // A sellable item from stock is marked fake, and that same Item object goes to both
        // customers below.
        stock.Item.Authentic = false;

        // Competence 4 and the stock item's id make this the buyer of that very item. At 500, half
        // its 1000 limit, it deals once the item is authentic again, as the last case shows.
        NPC buyer = Customer(NPCType.BUYER, 1000, 4, stock.Item);
        buyer.InventoryId = stock.Id;
        TradeService selling = new TradeService(buyer, 1000);
        selling.counterOffer(500);
        Assert.True(selling.Trade.NoDeal && selling.Trade.IdentifiedAsFake);
        Assert.False(selling.Trade.Deal);

        // A seller holding the same fake item deals at its own price without identifying the fake.
        TradeService buying = new TradeService(Customer(NPCType.SELLER, 1000, 4, stock.Item), 1000);
        buying.counterOffer(1000);
        Assert.True(buying.Trade.Deal);
        Assert.False(buying.Trade.IdentifiedAsFake);

        stock.Item.Authentic = true;
        selling = new TradeService(buyer, 1000);
        selling.counterOffer(500);
        Assert.True(selling.Trade.Deal);
    }

    #endregion
}
