/*
 * Plays the auction feature end to end through HostRun, which issues "call", "wait" and "type"
 * commands to the running scenes. NextDay creates a character and saves a game on the evening of a
 * chosen day, after an edit delegate has set up what the next day brings. Continue then reopens
 * that save from the main menu in a fresh HostRun that shares the same data folder. EnterAuction
 * opens the journal's ad, and RunAuction bids until the end alert shows. Find, Shown and Active
 * read the monitor's objects by hierarchy path, and the tests compare those labels with cash,
 * inventory ids and item prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The three auctions the start-day journal advertises: buying lots one by one, buying a
/// storage unit, and handing an item to the auction house.</summary>
public class AuctionTests
{
    /// <summary>
    /// Name of the instantiated auction canvas. Every monitor path below is rooted at it, and the
    /// tests expect it to be gone from the scene once a storage or sell auction ends or the lot
    /// list is quit.
    /// </summary>
    private const string Monitor = "AuctionCanvas(Clone)";

    /// <summary>
    /// Clears SaveService's private static cache of persistent folders through reflection, so the
    /// next HostRun or save resolves its folder again.
    /// </summary>
    private static void ForgetPersistentPaths()
    {
        typeof(SaveService).GetField("_persistentDataPaths", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>A new game saved on the evening of lastDay (edit sets what the next day brings) and
    /// continued from the main menu: the next day's journal is open.</summary>
    private static HostRun NextDay(Action<Game> edit, string nickname = "Tester", int lastDay = 14)
    {
        // Cleared first so that this run does not reuse a folder cached by an earlier test.
        ForgetPersistentPaths();
        HostRun run = new HostRun();
        // The typed nickname becomes game.Pc.Nickname, and RunAuction builds the player's bidder
        // label from it.
        run.Do("wait 1", "call MainMenuManager StartGame false", "wait 1", "type Nickname " + nickname);
        // A fixed spend of ten points, so each test starts from the same character and the same
        // game.Level.
        foreach (string skill in new[] { "competence", "competence", "competence", "charisma", "charisma", "charisma", "insight", "insight", "luck", "luck" })
            run.Do("call CharCustomizationCanvas IncrementChar " + skill);
        // The wait gives the new game time to load before Continue reads
        // GameManager.Instance.Game.
        run.Do("call CharCustomizationCanvas StartGame", "wait 3");
        return Continue(run, edit, lastDay);
    }

    /// <summary>
    /// Advances the current game to the evening of lastDay, applies edit, saves, and resumes that
    /// save in a new run. The returned run stands on the next day's journal. The sell test also
    /// calls it alone, to jump ahead from an existing run.
    /// </summary>
    private static HostRun Continue(HostRun run, Action<Game> edit, int lastDay)
    {
        Game game = GameManager.Instance.Game;
        while (game.Day < lastDay) game.IncrementDay();
        game.GamePhase = GamePhase.NULL;
        // edit runs after the day is set, so values it writes, such as NextAuctionBuyDay, are what
        // the save carries into the next day.
        edit(game);
        Assert.True(GameManager.Instance.SaveGame());
        ForgetPersistentPaths();
        // Reuses the earlier run's DataPath so that ContinueGame finds the file just saved.
        // GameManager.Instance.Game is then the loaded game, which is why callers read it after
        // this returns.
        return new HostRun(dataPath: run.DataPath).Do("wait 1", "call MainMenuManager ContinueGame false", "wait 3");
    }

    /// <summary>
    /// Finds the first path segment as an active scene root with GameObject.Find, then the rest
    /// beneath it with Transform.Find. For example, "AuctionCanvas(Clone)/AlertWindow/title" finds
    /// the canvas, then "AlertWindow/title" under it. A path with no slash returns the root itself,
    /// and a missing root gives null.
    /// </summary>
    private static Transform Find(string path)
    {
        int slash = path.IndexOf('/');
        Transform root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash))?.transform;
        return root == null || slash < 0 ? root : root.Find(path.Substring(slash + 1));
    }

    /// <summary>
    /// Expects the object to exist and to carry a Text.
    /// </summary>
    private static string Shown(string path) { return Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// Returns false for a missing object as well as an inactive one, so it can probe slots and
    /// windows that may not be there.
    /// </summary>
    private static bool Active(string path) { Transform t = Find(path); return t != null && t.gameObject.activeInHierarchy; }

    /// <summary>The journal's auction ad opened and its window's button pressed.</summary>
    private static void EnterAuction(HostRun run)
    {
        run.Do("call AuctionAdAsset AdButton");
        // Checked before pressing, so a test whose ad cannot open fails here rather than pressing
        // a disabled button.
        Assert.True(Find("AuctionAdWindowCanvas(Clone)/GenericWindow/OkButton").GetComponent<Button>().interactable);
        run.Do("call AuctionAdWindowCanvas OkButton", "wait 0.1");
    }

    /// <summary>Starts the auction on the page and runs it to its end, the player bidding whenever the
    /// bid button is on and another bidder leads. Returns whether the button was ever on.</summary>
    private static bool RunAuction(HostRun run, string page)
    {
        // The label the monitor writes for the player, used to tell the player's own lead from
        // another bidder's.
        string me = TextManager.GetAuctionBidder(GameManager.Instance.Game.Pc.Nickname);
        Button bid = Find(Monitor + "/" + page + "/bidButton").GetComponent<Button>();
        // The first press on the page starts its auction.
        run.Do("call " + page + "@AuctionPageManager BidButton");
        bool everOn = false;
        // Polls at most 600 half-second waits (300 seconds of play) and stops as soon as the end
        // alert is active.
        for (int i = 0; i < 600 && !Active(Monitor + "/AlertWindow"); i++)
        {
            run.Do("wait 0.5");
            // Records whether the button was ever on; the no-cash test expects this to stay false.
            everOn |= bid.interactable;
            // Bids only while someone else leads, so the player never outbids themselves. The
            // alert is checked again because it may have appeared during the wait.
            if (bid.interactable && Shown(Monitor + "/" + page + "/lastBidder") != me && !Active(Monitor + "/AlertWindow"))
                run.Do("call " + page + "@AuctionPageManager BidButton");
        }
        // A loop that runs out of rounds without the alert fails here.
        Assert.Equal(TextManager.AuctionEndedTitle(), Shown(Monitor + "/AlertWindow/title"));
        return everOn;
    }

    /// <summary>
    /// Ids of the current inventory. Tests take it before an auction and diff it afterwards to find
    /// the won items.
    /// </summary>
    private static HashSet<string> InventoryIds() { return new HashSet<string>(GameManager.Instance.Game.Shop.InventoryList.Select(i => i.Id)); }

    private static List<string> LotsShown()
    {
        // Reads the four lot slots auction0 to auction3 in order and skips inactive ones. Removing
        // a lot therefore shows up as the same list with that entry taken out.
        return Enumerable.Range(0, 4).Where(i => Active(Monitor + "/BuyMainPage/auction" + i)).Select(i => Shown(Monitor + "/BuyMainPage/auction" + i + "/Text")).ToList();
    }

    [Fact]
    public void ALotWonAtAuctionIsPaidAndStockedAndLeavesTheList()
    {
        // Cash enough to outbid anyone, so the player wins; one free place in the inventory.
        UnityEngine.Random.InitState(9);
        HostRun run = NextDay(g =>
        {
            // The save is made on day 14, so day 15 is tomorrow and the continued journal carries
            // the single TO_BUY ad asserted below.
            g.NextAuctionBuyDay = 15;
            g.Earn(100000);
            while (!ShopManager.Instance.IsInventoryFull()) ShopManager.Instance.AddItem(AuctionCanvasManager.GenerateNewAuctionItem(g.Level), 0, 0);
            ShopManager.Instance.RemoveItem(g.Shop.InventoryList[0]);
        });
        Game game = GameManager.Instance.Game;
        AuctionEvent ad = Assert.Single(game.AuctionAdList);
        Assert.Equal(AuctionType.TO_BUY, ad.AuctionType);
        int cash = game.Cash;
        HashSet<string> before = InventoryIds();

        EnterAuction(run);
        List<string> lots = LotsShown();
        Assert.Equal(ad.ItemsNumber, lots.Count);
        // Joins the lot in the second slot (index 1); the details page must show that lot's text.
        run.Do("call AuctionBuyMainPageManager JoinAuction 1", "wait 0.1");
        Assert.Equal(lots[1], Shown(Monitor + "/BuyAuctionPage/itemDetails/Text"));
        RunAuction(run, "BuyAuctionPage");

        // The price is the drop in cash: for example, 100000 before and 97500 after gives 2500.
        // The same value must appear on the last-bid label, in the alert text and as won.Payed.
        int paid = cash - game.Cash;
        Assert.Equal(Utils.GetLocalizedStringForMoney(paid), Shown(Monitor + "/BuyAuctionPage/lastBidValue"));
        Assert.Equal(TextManager.AuctionEndedDescription(paid, "Tester"), Shown(Monitor + "/AlertWindow/description"));
        // Exactly one id is new, so the lot went into the single free place.
        InventoryItem won = Assert.Single(game.Shop.InventoryList, i => !before.Contains(i.Id));
        Assert.Equal(paid, won.Payed);
        Assert.Equal(game.Shop.InventoryList.Count + "/" + game.Shop.BaseShop.InventorySize, Shown("TableGameInfo/InventorySize"));

        // The lot leaves the list; with the inventory now full the other lots can't be joined.
        run.Do("call AuctionAlertWindowManager OkButton", "wait 0.1");
        // Builds the expected list with the joined lot removed; the remaining lots shift up one
        // slot.
        lots.RemoveAt(1);
        Assert.Equal(lots, LotsShown());
        // With no free place left, every remaining lot's join button is disabled.
        Assert.All(Enumerable.Range(0, lots.Count), i => Assert.False(Find(Monitor + "/BuyMainPage/auction" + i).GetComponentInChildren<Button>().interactable));
        // The ad is spent: its X shows and its button is gone.
        AuctionAdAsset adAsset = UnityEngine.Object.FindObjectOfType<AuctionAdAsset>();
        Assert.True(adAsset.XText.activeSelf);
        Assert.False(adAsset.AdButtonObject.activeSelf);
    }

    [Fact]
    public void AStorageUnitWonAtAuctionStocksAllItsItemsAtOneShareOfTheBid()
    {
        // Day 21 is a week's seventh day; the idkfa shop is above the apprentice level storage units ask.
        UnityEngine.Random.InitState(9);
        HostRun run = NextDay(g => { }, "idkfa", 20);
        Game game = GameManager.Instance.Game;
        AuctionEvent ad = Assert.Single(game.AuctionAdList);
        Assert.Equal(AuctionType.TO_BUY_STORAGE, ad.AuctionType);
        int cash = game.Cash;
        HashSet<string> before = InventoryIds();

        EnterAuction(run);
        // n is the ad's item count. The main page shows one item section per item, out of four,
        // and a description of n blocks separated by blank lines.
        int n = ad.ItemsNumber;
        Assert.Equal(n, Enumerable.Range(0, 4).Count(i => Active(Monitor + "/BuyStorageMainPage/ItemSection" + i)));
        Assert.Equal(n, Shown(Monitor + "/BuyStorageMainPage/itemsDescription").Split("\n\n").Length);
        run.Do("call AuctionBuyStorageMainPageManager JoinStorageAuction", "wait 0.1");
        Assert.Equal(n, Enumerable.Range(0, 4).Count(i => Active(Monitor + "/BuyStorageAuctionPage/itemDetails/Item" + i)));
        // While the question to leave is open this clock stands still too; Cancel lets it run on.
        run.Do("call BuyStorageAuctionPage@AuctionPageManager BidButton", "call BuyStorageAuctionPage@AuctionPageManager ExitAuctionBeforeEnd", "wait 1.5");
        Assert.True(Find(Monitor + "/BuyStorageAuctionPage").GetComponent<AuctionPageManager>().IsAuctionPaused);
        string clock = Shown(Monitor + "/BuyStorageAuctionPage/timeLeftValue");
        run.Do("wait 5");
        Assert.Equal(clock, Shown(Monitor + "/BuyStorageAuctionPage/timeLeftValue"));
        run.Do("call AuctionAlertWindowManager CancelButton", "wait 0.1");
        Assert.False(Find(Monitor + "/BuyStorageAuctionPage").GetComponent<AuctionPageManager>().IsAuctionPaused);
        RunAuction(run, "BuyStorageAuctionPage");

        // Each item costs the bid's n-th part, rounded down.
        List<InventoryItem> won = game.Shop.InventoryList.Where(i => !before.Contains(i.Id)).ToList();
        Assert.Equal(n, won.Count);
        int share = won[0].Payed;
        Assert.All(won, i => Assert.Equal(share, i.Payed));
        // Cash drops by the shares' total, not by the bid itself, so the remainder of the rounding
        // stays with the player.
        Assert.Equal(cash - share * n, game.Cash);
        // The bid therefore lies between share*n and share*n+n-1. For example, with n = 4 and a
        // bid of 1003, the share is 250, cash drops by 1000, and 1003 is in the range 1000 to
        // 1003.
        Assert.Contains(Shown(Monitor + "/BuyStorageAuctionPage/lastBidValue"), Enumerable.Range(share * n, n).Select(v => Utils.GetLocalizedStringForMoney(v)));

        // A storage auction's end closes the monitor.
        run.Do("call AuctionAlertWindowManager OkButton", "wait 0.1");
        Assert.Null(GameObject.Find(Monitor));
    }

    [Fact]
    public void AnItemHandedToTheAuctionHouseLeavesAtOnceAndIsPaidOnTheResultDay()
    {
        UnityEngine.Random.InitState(9);
        // With the next buy day set two days away, tomorrow's single ad is the TO_SELL one
        // asserted below.
        HostRun run = NextDay(g => g.NextAuctionBuyDay = 16);
        Game game = GameManager.Instance.Game;
        Assert.Equal(AuctionType.TO_SELL, Assert.Single(game.AuctionAdList).AuctionType);
        // Taken before entering; slot 0 of the sell page is expected to hold the first of these
        // items.
        List<InventoryItem> sellable = ShopManager.Instance.GetSellableItemsList(true);
        int cash = game.Cash;

        EnterAuction(run);
        Assert.True(Active(Monitor + "/SellMainPage/itemAsset0"));
        // Picks the item in slot 0, and the confirmation question must appear before OK is
        // pressed.
        run.Do("call AuctionSellMainPageManager SellItemButton 0", "wait 0.1");
        Assert.Equal(TextManager.GetAuctionWantToSellThisItemTitle(), Shown(Monitor + "/AlertWindow/title"));
        run.Do("call AuctionAlertWindowManager OkButton", "wait 0.1");

        AuctionSell sale = game.CurrentAuctionSell;
        Assert.Equal(sellable[0].Id, sale.ItemOnAuction.Id);
        // The sale is recorded with a positive price, the item has already left the inventory, and
        // no cash has been paid yet.
        Assert.True(sale.ItemOnAuctionSellingPrice > 0);
        Assert.DoesNotContain(sellable[0].Id, InventoryIds());
        Assert.Equal(cash, game.Cash);
        Assert.Equal(TextManager.GetAuctionItemSoldOnAuctionTitle(), Shown(Monitor + "/AlertWindow/title"));
        run.Do("call AuctionAlertWindowManager OkButton", "wait 0.1");
        Assert.Null(GameObject.Find(Monitor));

        // The result comes on the sixth day of the week (day 20).
        string result = TextManager.AuctionSellResultDescription(sale);
        // Continues from day 15 to the evening of day 19, so the new run lands on day 20.
        Continue(run, g => { }, 19);
        game = GameManager.Instance.Game;
        Assert.Equal(20, game.Day);
        Assert.Null(game.CurrentAuctionSell);
        Assert.Contains(game.WindowList, w => w.Title == TextManager.AuctionSellResultTitle() && w.Description == result);
        // The day's sales earnings equal the recorded price, which shows the payment arrived on
        // the result day.
        Assert.Equal(sale.ItemOnAuctionSellingPrice, game.GameStats.GetStats(GameStatType.ITEMS_SOLD_EARNINGS).DailyTotal);
    }

    [Fact]
    public void WithoutTheCashForTheNextBidThePlayerCannotBidAndLosesTheLotForNothing()
    {
        HostRun run = NextDay(g => g.NextAuctionBuyDay = 15);
        Game game = GameManager.Instance.Game;
        // Leaves exactly 10 in cash, too little for any next bid.
        game.Pay(game.Cash - 10);
        HashSet<string> before = InventoryIds();
        EnterAuction(run);
        List<string> lots = LotsShown();
        run.Do("call AuctionBuyMainPageManager JoinAuction 0", "wait 0.1");

        // The bid button never turned on, yet the auction still ran to its end.
        Assert.False(RunAuction(run, "BuyAuctionPage"));
        string winner = Shown(Monitor + "/BuyAuctionPage/lastBidder");
        Assert.NotEqual(TextManager.GetAuctionBidder("Tester"), winner);
        // Another bidder, not an empty label, holds the lot.
        Assert.NotEqual("", winner);
        Assert.Equal(10, game.Cash);
        Assert.Equal(before, InventoryIds());

        run.Do("call AuctionAlertWindowManager OkButton", "wait 0.1");
        // The lost lot in slot 0 is gone, and the others shift up.
        Assert.Equal(lots.Skip(1), LotsShown());
    }

    [Fact]
    public void LeavingAnAuctionPausesItUntilCancelledOrDropsTheLotUnbought()
    {
        HostRun run = NextDay(g => g.NextAuctionBuyDay = 15);
        Game game = GameManager.Instance.Game;
        int cash = game.Cash;
        EnterAuction(run);
        List<string> lots = LotsShown();
        // Joins the lot in slot 0 and bids once to start its clock.
        run.Do("call AuctionBuyMainPageManager JoinAuction 0", "wait 0.1", "call BuyAuctionPage@AuctionPageManager BidButton");

        // While the question is open the clock stands still; Cancel lets it run on.
        run.Do("call BuyAuctionPage@AuctionPageManager ExitAuctionBeforeEnd", "wait 1.5");
        Assert.Equal(TextManager.AuctionSureToExitTitle(), Shown(Monitor + "/AlertWindow/title"));
        string clock = Shown(Monitor + "/BuyAuctionPage/timeLeftValue");
        run.Do("wait 5");
        Assert.Equal(clock, Shown(Monitor + "/BuyAuctionPage/timeLeftValue"));
        run.Do("call AuctionAlertWindowManager CancelButton", "wait 0.1");
        Assert.False(Active(Monitor + "/AlertWindow"));
        // Cancelling also clears the page's pause flag.
        Assert.False(Find(Monitor + "/BuyAuctionPage").GetComponent<AuctionPageManager>().IsAuctionPaused);

        // Confirmed, the player is back on the list without the lot and without paying.
        run.Do("call BuyAuctionPage@AuctionPageManager ExitAuctionBeforeEnd", "call AuctionAlertWindowManager OkButton", "wait 0.1");
        Assert.False(Active(Monitor + "/BuyAuctionPage"));
        Assert.Equal(lots.Skip(1), LotsShown());
        Assert.Equal(cash, game.Cash);

        // Quitting the list closes the monitor.
        run.Do("call AuctionBuyMainPageManager CloseAuctionMainPage", "call AuctionAlertWindowManager OkButton", "wait 0.1");
        Assert.Null(GameObject.Find(Monitor));
    }

    [Fact]
    public void TheAdOpensAnAuctionOnlyWhenTheLevelAndTheInventoryAllowIt()
    {
        HostRun run = NextDay(g => g.NextAuctionBuyDay = 15);
        Game game = GameManager.Instance.Game;
        AuctionAdAsset ad = UnityEngine.Object.FindObjectOfType<AuctionAdAsset>();
        string description = null;
        // Puts a made-up event on the ad asset, opens its window, records whether OK is enabled,
        // keeps the description in the outer variable, and cancels. This lets one ad be tried with
        // many types and sizes.
        Func<AuctionType, int, bool> opens = (type, items) =>
        {
            ad.AuctionEvent = new AuctionEvent { AuctionType = type, ItemsNumber = items };
            run.Do("call AuctionAdAsset AdButton");
            bool on = Find("AuctionAdWindowCanvas(Clone)/GenericWindow/OkButton").GetComponent<Button>().interactable;
            description = Shown("AuctionAdWindowCanvas(Clone)/GenericWindow/Description");
            run.Do("call AuctionAdWindowCanvas CancelButton", "wait 0.1");
            return on;
        };
        int size = game.Shop.BaseShop.InventorySize;
        // Fills the inventory to one short of its size, leaving exactly one free place.
        while (ShopManager.Instance.GetNumberOfItemsInInventory() < size - 1)
            ShopManager.Instance.AddItem(AuctionCanvasManager.GenerateNewAuctionItem(game.Level), 0, 0);

        // A storage unit asks for the apprentice level, whatever the space.
        Assert.Equal(PCLevel.BEGINNER, game.Level);
        Assert.False(opens(AuctionType.TO_BUY_STORAGE, 1));
        // The description asks for the APPRENTICE level.
        Assert.Equal(TextManager.GetAuctionAdDescription(ad.AuctionEvent, true, PCLevel.APPRENTICE), description);
        // Raising luck to 6 lifts the level to at least APPRENTICE, which the next assert checks.
        game.Pc.SetPCSkillValue(PCSkill.LUCK, 6);
        Assert.True(game.Level >= PCLevel.APPRENTICE);
        // With one free place, a storage unit of one item opens but one of two does not: it needs
        // a place for every item.
        Assert.True(opens(AuctionType.TO_BUY_STORAGE, 1));
        Assert.False(opens(AuctionType.TO_BUY_STORAGE, 2));

        // One free place lets lots be bought one at a time; none, and no lot can be.
        Assert.True(opens(AuctionType.TO_BUY, 3));
        ShopManager.Instance.AddItem(AuctionCanvasManager.GenerateNewAuctionItem(game.Level), 0, 0);
        Assert.False(opens(AuctionType.TO_BUY, 3));
        // Selling opens even with a full inventory; with an empty inventory there is nothing to
        // hand over, so it does not open.
        Assert.True(opens(AuctionType.TO_SELL, 1));
        ShopManager.Instance.RemoveAllItems();
        Assert.False(opens(AuctionType.TO_SELL, 1));
    }

    [Fact]
    public void TheSaleResultComesOnTheSixthDayAndAFakeCostsReputationInsteadOfPaying()
    {
        // The save is made on day 18, so the continued game is on day 19.
        HostRun run = NextDay(g => g.NextAuctionBuyDay = 16, "Tester", 18);
        Game game = GameManager.Instance.Game;
        Assert.Equal(19, game.Day);
        InventoryItem fake = game.Shop.InventoryList[0];
        fake.Item.Authentic = false;
        // The sale is set directly rather than through an auction, with a fixed price of 500.
        game.CurrentAuctionSell = new AuctionSell { ItemOnAuction = fake, ItemOnAuctionSellingPrice = 500 };
        Assert.False(AuctionSellResultService.IsTimeForAuctionSellResult());

        game.IncrementDay();
        Assert.True(AuctionSellResultService.IsTimeForAuctionSellResult());
        int cash = game.Cash, reputation = game.Reputation;
        StartDayWindowData window = AuctionSellResultService.GenerateAuctionSellResultEvent();
        Assert.Equal(cash, game.Cash);
        // The fake brings no cash and costs 15 reputation.
        Assert.Equal(reputation - 15, game.Reputation);
        // The expected text comes from an equal, freshly built AuctionSell, so the description
        // depends on the sale's values, not on the object itself.
        Assert.Equal(TextManager.AuctionSellResultDescription(new AuctionSell { ItemOnAuction = fake, ItemOnAuctionSellingPrice = 500 }), window.Description);
        Assert.Null(game.CurrentAuctionSell);
        // Once the sale is cleared, no further result is due.
        Assert.False(AuctionSellResultService.IsTimeForAuctionSellResult());
    }
}
