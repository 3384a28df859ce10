// The game's scenes after the first (see Scenes.cs for the table and its helpers), the wiring of the
// persistent managers of the first scene, and the Animator controllers the code relies on.
// Only what blank objects can't stand in for is here (SceneWiring fills the rest): the objects the code
// finds by name, tag or type, the prefabs whose copies must carry a script, and the state machines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    #region Helpers

    /// <summary>A child of a scene object, with its components.</summary>
    private static GameObject Child(GameObject parent, string name, params string[] components)
    {
        GameObject go = Root(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A child of a prefab: inert like the prefab, copied with it by Instantiate.</summary>
    private static GameObject Part(GameObject prefab, string name, params string[] components)
    {
        GameObject go = Prefab(name, components);
        go.transform.SetParent(prefab.transform, false);
        return go;
    }

    private static GameObject Tagged(this GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    private static GameObject Inactive(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>The object's game component of that type, for fields typed as a component.</summary>
    private static Component Comp(GameObject go, string component)
    {
        return go.GetComponent(component);
    }

    /// <summary>An enum value of a game type, or null while that type is not in the build.</summary>
    private static object EnumValue(string type, string value)
    {
        Type t = TypeOf(type);
        return t == null ? null : Enum.Parse(t, value);
    }

    private static Type[] Behaviours(params string[] names)
    {
        return names.Select(TypeOf).Where(t => t != null).ToArray();
    }

    private static AnimatorControllerTransition When(string target, params string[] conditions)
    {
        return new AnimatorControllerTransition { Target = target, Conditions = conditions.ToList() };
    }

    /// <summary>The camera every scene has (ForceLetterboxing keeps the 16:9 frame the canvases are
    /// laid out for, see CanvasResolutionRegulator).</summary>
    private static void MainCamera()
    {
        Root("Main Camera", "Camera", "ForceLetterboxing")
            .Wire("ForceLetterboxing", "targetWidth", 16f)
            .Wire("ForceLetterboxing", "targetHeight", 9f);
    }

    #endregion

    #region First scene: the persistent managers' wiring

    /// <summary>
    /// For A0_PreliminaryScene, after Managers(): the prefabs the persistent managers instantiate.
    /// (SceneWiring would fill these fields with blank children, so AssetBundleManager's own
    /// templates would never be built and the windows' scripts would be missing.)
    /// </summary>
    internal static void ManagerWiring()
    {
        Controllers();
        GameObject.Find("LevelManager")?
            .Wire("LevelManager", "faderCanvasPrefab", Prefab("FaderCanvass", "FaderCanvass", "Animator"));
        // The connectivity check pings this machine, not the outside addresses the script defaults to.
        GameObject.Find("ConnectivityCheckerManager")?
            .Wire("ConnectivityCheckerManager", "primaryPingAddress", "127.0.0.1")
            .Wire("ConnectivityCheckerManager", "secondaryPingAddress", "127.0.0.1");
        GameObject.Find("AssetBundleManager")?
            .Wire("AssetBundleManager", "genericWindowPrefab", Prefab("GenericWindowCanvas", "AudioSource", "GenericWindow"))
            .Wire("AssetBundleManager", "genericBigWindowPrefab", Prefab("GenericBigWindowCanvas", "AudioSource", "GenericWindow"))
            .Wire("AssetBundleManager", "tutorialWindowPrefab", Prefab("TutorialWindowCanvas", "AudioSource", "TutorialWindowCanvas"))
            .Wire("AssetBundleManager", "rateUsWindowPrefab", Prefab("RateUsWindowCanvas", "AudioSource", "RateUsWindowCanvas"))
            .Wire("AssetBundleManager", "goPremiumWindowPrefab", GoPremiumWindowPrefab());
    }

    #endregion

    #region Shared prefabs

    private static GameObject GenericWindowPrefab()
    {
        return Prefab("GenericWindowCanvas", "AudioSource", "GenericWindow");
    }

    private static GameObject GenericOkCancelWindowPrefab()
    {
        return Prefab("GenericOkCancelWindowCanvas", "GenericOkCancelWindowCanvas");
    }

    /// <summary>The options window (GameOptionsButton), in the main menu and in the game.</summary>
    private static GameObject OptionsWindowPrefab()
    {
        return Prefab("OptionsWindowCanvas", "AudioSource", "OptionsWindow")
            .Wire("OptionsWindow", "quitWindowCanvasPrefab", Prefab("QuitGameWindowCanvas", "QuitGameWindowCanvas"))
            .Wire("OptionsWindow", "PrivacySettingsWindowCanvasPrefab", Prefab("PrivacyWindowCanvas", "PrivacyWindowCanvasManager"));
    }

    /// <summary>The infinite-mode tip: a GenericWindow (filled by its opener) whose own script runs the
    /// toggle and the OK button.</summary>
    private static GameObject InfiniteModeWindowPrefab()
    {
        return Prefab("InfiniteModeWindowCanvas", "GenericWindow", "InfiniteModeWindowCanvas");
    }

    /// <summary>The paid version's window: its buy button opens the store page (GetPaidVersionButton.GoPremiumMainWindow).</summary>
    private static GameObject GoPremiumWindowPrefab()
    {
        GameObject window = Prefab("GoPremiumWindowCanvas", "AudioSource", "GoPremiumWindowCanvas");
        Part(Part(window, "GenericWindow"), "BuyFullButton", "Button", "GetPaidVersionButton");
        return window;
    }

    /// <summary>The connection-problem window of the ads (its close button counts down on its own).</summary>
    private static GameObject ConnectionProblemWindowPrefab()
    {
        GameObject window = Prefab("ConnectionProblemWindowCanvas", "AudioSource", "ConnectionProblemWindowCanvas");
        GameObject frame = Part(window, "GenericWindow");
        Part(frame, "CloseButton", "Button", "ConnectionWindowCloseButton");
        Part(frame, "BuyFullButton", "Button", "GetPaidVersionButton");
        return window;
    }

    private static GameObject GPGWindowPrefab()
    {
        GameObject window = Prefab("GPGWindowCanvas", "AudioSource", "GPGWindowCanvas", "HelpButton");
        return window
            .Wire("GPGWindowCanvas", "overrideGameWindow", Comp(GenericOkCancelWindowPrefab(), "GenericOkCancelWindowCanvas"))
            .Wire("GPGWindowCanvas", "completedWindow", Comp(GenericWindowPrefab(), "GenericWindow"));
    }

    #endregion

    #region AA_MainMenu

    private static void MainMenu()
    {
        Controllers();
        MainCamera();
        GameObject menu = Root("MainMenuCanvas", "MainMenuManager", "ShareManager", "AudioSource", "CanvasResolutionRegulator")
            .Wire("MainMenuManager", "disclaimerWindowPrefab", Prefab("DisclaimerWindowCanvas", "DisclaimerWindowCanvas"))
            .Wire("MainMenuManager", "infiniteModeWindowPrefab", InfiniteModeWindowPrefab())
            .Wire("MainMenuManager", "gpgWindowPrefab", GPGWindowPrefab())
            .Wire("MainMenuManager", "overrideGameWindow", Comp(GenericOkCancelWindowPrefab(), "GenericOkCancelWindowCanvas"));
        menu.Wire("MainMenuManager", "goPremiumButton", Child(menu, "GoPremiumButton", "Button", "GetPaidVersionButton"));
        Child(menu, "GameOptionsButton", "Button", "GameOptionsButton").Wire("GameOptionsButton", "optionsWindow", OptionsWindowPrefab());
        Child(menu, "ViewCreditsButton", "Button", "ViewCreditsButton");
        Child(menu, "SocialButtons", "SocialButton");
        Child(menu, "NewVersionAvailable", "Text", "NewVersionAvailable");
        Child(menu, "NowOnSale", "Text", "NowOnSale");
        Child(menu, "HolidayContent", "HolidayContentManager")
            .Wire("HolidayContentManager", "position", EnumValue("HolidayContentPosition", "MAIN_MENU"));
    }

    #endregion

    #region AB_Localization, BA_CharacterCustomization

    private static void Localization()
    {
        Controllers();
        MainCamera();
        Root("LocalizationCanvas", "LocalizationCanvas", "CanvasResolutionRegulator");
    }

    private static void CharacterCustomization()
    {
        Controllers();
        MainCamera();
        Root("CharCustomizationCanvas", "CharCustomizationCanvas", "AudioSource", "HelpButton", "CanvasResolutionRegulator");
        // CharCustomizationCanvas finds each skill's slider by the skill's name (first letter upper
        // case), the points label and the nickname field by name; a path ("Nickname/Text") is looked
        // up from a root. The sliders run 0..PCManager.MAXIMUM_STARTING_POINTS_IN_SKILL (5).
        foreach (string skill in new[] { "Competence", "Charisma", "Insight", "Luck" })
        {
            Slider slider = Child(Root(skill), "Slider", "Slider").GetComponent<Slider>();
            slider.wholeNumbers = true;
            slider.maxValue = 5;
        }
        Root("PointsLeft", "Text");
        // A plain input field (InputFieldAddOn belongs to the counter offer: it reads a number).
        GameObject nickname = Root("Nickname", "InputField");
        nickname.GetComponent<InputField>().textComponent = Child(nickname, "Text", "Text").GetComponent<Text>();
    }

    #endregion

    #region CB_MainGame

    private static void MainGame()
    {
        Controllers();
        MainCamera();

        // The shop: background, sign, shelves and the item slots on display (ShopManager shows 10
        // items in the suburb, 9 in the commercial district and downtown, 7 on main street).
        GameObject shop = Root("ShopAsset", "ShopAsset", "Animator");
        Child(shop, "Background", "SpriteRenderer");
        Child(shop, "CartelloBackground", "SpriteRenderer");
        GameObject showed = Child(shop, "ShowedItems");
        foreach (var district in new[] { ("Suburb", 10), ("Commercial", 9), ("Downtown", 9), ("Mainstreet", 7) })
        {
            GameObject slots = Child(showed, district.Item1);
            for (int i = 1; i <= district.Item2; i++) Child(slots, "Item" + i, "SpriteRenderer", "InventoryItemPosition");
        }
        GameObject lights = Child(shop, "HolidayLights", "HolidayContentManager")
            .Wire("HolidayContentManager", "position", EnumValue("HolidayContentPosition", "MAIN_GAME_BACKGROUND"));
        // Each holiday's string of bulbs (HolidayContentManager shows the sheet's frames on them in turn).
        foreach (string holiday in new[] { "XMAS", "EASTER", "SUMMER", "HALLOWEEN" })
        {
            GameObject bulbs = Child(lights, holiday);
            for (int i = 1; i <= 3; i++) Child(bulbs, "Bulbs" + i, "SpriteRenderer");
        }

        // The counter: the table (found by name), the item on it and the item sheet.
        GameObject table = Root("ShopTable", "Image");
        Child(table, "HolidayTable", "HolidayContentManager")
            .Wire("HolidayContentManager", "position", EnumValue("HolidayContentPosition", "MAIN_GAME_TABLE"));
        Root("ItemAsset", "ItemAsset");
        GameObject itemDetails = Root("ItemDetails", "ItemDetails", "AudioSource", "Animator");
        // First Image under the sheet: ShopAsset puts the blackboard or monitor picture on it.
        Child(itemDetails, "Paper", "Image");
        Child(itemDetails, "HolidayItemDetails", "HolidayContentManager")
            .Wire("HolidayContentManager", "position", EnumValue("HolidayContentPosition", "MAIN_GAME_ITEM_DETAILS"));

        // The customers, their balloon and the trade.
        Root("NPCRenderer", "NPCRenderer");
        GameObject scanWindow = ScanWindowPrefab();
        Root("NPCBaloon", "NPCBaloon", "Animator", "ScanControls")
            .Wire("NPCBaloon", "scanWindowPrefab", scanWindow)
            .Wire("NPCBaloon", "brainwashPrefab", Prefab("BrainwashCanvas", "BrainwashCanvas", "AudioSource", "Animator"))
            .Wire("ScanControls", "scanWindowPrefab", scanWindow);
        Root("NPCQueue", "NPCQueue", "AudioSource")
            .Wire("NPCQueue", "npcAssetPrefab", Prefab("NPCAsset", "NPCAsset", "Animator", "SortingGroup"))
            .Wire("NPCQueue", "endTradeWindowPrefab", Prefab("EndTradeWindowCanvas", "EndTradeWindow"));
        Root("TradeManager", "TradeManager");
        TableControls();

        // The table's game info (inventory button, badge, cash, counters) and the day's managers.
        GameObject notebook = Root("TaccuinoWindowCanvas", "TaccuinoWindowCanvas", "AudioSource", "Animator");
        GameObject tableInfo = TableGameInfo(notebook);
        Root("StartDayManager", "StartDayManager");
        Root("DirectEventManager", "DirectEventManager");
        GameObject startDay = StartDayCanvas(notebook);
        Notebook(notebook, tableInfo, startDay);
        GameObject endDay = EndDayCanvas();
        GameObject openHighlight = Root("OpenHighlightCanvas");
        Root("FadingPanelCanvas", "FadingPanelCanvas", "Animator");

        // Last, so the canvases it switches off at its first state have already started their own.
        Root("MainGameDirector", "MainGameDirector", "Animator")
            .Wire("MainGameDirector", "startDayCanvas", startDay)
            .Wire("MainGameDirector", "endDayCanvas", endDay)
            .Wire("MainGameDirector", "openHiglightCanvas", openHighlight);
    }

    /// <summary>The trade controls: TableControls slides them in ("comeIn"); the buttons tagged
    /// GameController are switched together; the +/- buttons hold the counter offer.</summary>
    private static void TableControls()
    {
        GameObject controls = Root("TableControls", "TableControls", "Animator");
        GameObject trade = Child(controls, "TradeControls", "TradeControls", "AudioSource");
        GameObject display = Child(controls, "CounterOfferDisplay", "CounterOfferDisplay", "AudioSource");
        // TradeControls copies the first Text under the display into the sheet's price.
        Child(display, "DisplayText", "Text");
        Child(display, "InputField", "InputField", "InputFieldAddOn");
        foreach (string button in new[] { "DealButton", "NoDealButton", "CounterOfferButton" })
            Child(trade, button, "Button").Tagged("GameController");
        Child(trade, "IncrementButton", "Button", "PointerListenerInc").Tagged("GameController")
            .Wire("PointerListenerInc", "counterOfferDisplay", display)
            .Wire("PointerListenerInc", "increment", true);
        Child(trade, "DecrementButton", "Button", "PointerListenerInc").Tagged("GameController")
            .Wire("PointerListenerInc", "counterOfferDisplay", display)
            .Wire("PointerListenerInc", "increment", false);
    }

    private static GameObject TableGameInfo(GameObject notebook)
    {
        GameObject info = Root("TableGameInfo", "TableGameInfo", "Animator", "CanvasResolutionRegulator")
            .Wire("TableGameInfo", "taccuinoWindow", notebook);
        info.Wire("TableGameInfo", "inventoryButtonObject", Child(info, "InventoryButton", "Button"))
            .Wire("TableGameInfo", "inventoryChangeElement", Child(info, "InventoryChangeElement", "Animator"));
        Child(info, "InventoryCash", "InventoryCash", "Text", "AudioSource", "Animator");
        Child(info, "InventorySize", "Text", "InventorySize");
        Child(info, "InventoryEmployees", "Text", "InventoryEmployees");
        Child(info, "CurrentDate", "CurrentDate");
        Child(info, "GameOptionsButton", "Button", "GameOptionsButton").Wire("GameOptionsButton", "optionsWindow", OptionsWindowPrefab());
        return info;
    }

    /// <summary>The start of the day: the journal with its ads (AdList places them in AdPosition1..10,
    /// tagged JournalArticle so ClearJournal removes them), the shop sign, and the notebook buttons.</summary>
    private static GameObject StartDayCanvas(GameObject notebook)
    {
        GameObject canvas = Root("StartDayCanvass", "StartDayCanvass", "AudioSource", "Animator", "CanvasResolutionRegulator");
        GameObject journal = Child(canvas, "DailyJournal", "AdList")
            .Wire("AdList", "NPCAdPrefab", Ad("EmployeeAd", "EmployeeAdAsset", "employeeHireWindowPrefab",
                Prefab("EmployeeHireWindowCanvas", "AudioSource", "EmployeeHireWindowCanvas")
                    .Wire("EmployeeHireWindowCanvas", "multipleEmpWindowPrefab",
                        Prefab("MultipleEmployeeNotAllowedWindowCanvas", "MultipleEmployeeNotAllowedWindowCanvas"))))
            .Wire("AdList", "shopAdPrefab", Ad("ShopForRentAd", "ShopForRentAdAsset", "shopForRentWindowPrefab",
                Prefab("ShopRentWindowCanvas", "ShopRentWindowCanvas")
                    .Wire("ShopRentWindowCanvas", "connectionProblemWindowPrefab", ConnectionProblemWindowPrefab())))
            .Wire("AdList", "eventAdPrefab", Ad("EventAd", "EventAdAsset", "eventAdWindowPrefab",
                Prefab("EventAdWindowCanvas", "EventAdWindowCanvas")))
            .Wire("AdList", "rewardAdPrefab", Ad("RewardAd", "RewardAdAsset", "rewardAdWindowPrefab",
                Prefab("RewardAdWindowCanvas", "RewardAdWindowCanvas")
                    .Wire("RewardAdWindowCanvas", "RewardNotOkWindowPrefab", ConnectionProblemWindowPrefab())))
            .Wire("AdList", "auctionAdPrefab", Ad("AuctionAd", "AuctionAdAsset", "auctionAdWindowPrefab",
                Prefab("AuctionAdWindowCanvas", "AuctionAdWindowCanvas")
                    .Wire("AuctionAdWindowCanvas", "auctionNotOkWindowPrefab", ConnectionProblemWindowPrefab())
                    .Wire("AuctionAdWindowCanvas", "auctionCanvas", AuctionCanvasPrefab())))
            .Wire("AdList", "dummyAdPrefab", Ad("DummyAd", "DummyAdAsset", "dummyAdWindowPrefab",
                Prefab("DummyAdWindowCanvas", "DummyAdWindowCanvas")));
        for (int i = 1; i <= 10; i++) Child(journal, "AdPosition" + i, "NPCAdPosition");
        GameObject gameInfo = Child(canvas, "GameInfo", "GameInfo").Wire("GameInfo", "taccuinoWindow", notebook);
        foreach (string button in new[] { "EmployeeButton", "InventoryButton", "PCButton", "WorldButton" })
            Child(gameInfo, button, "Button");
        return canvas;
    }

    /// <summary>An ad of the journal and the window its button opens.</summary>
    private static GameObject Ad(string name, string script, string windowField, GameObject window)
    {
        return Prefab(name, script, "AudioSource").Tagged("JournalArticle").Wire(script, windowField, window);
    }

    /// <summary>The notebook, closed at the start: its two pages (PCSkillsManager finds the left one
    /// by name) and the records it lays on them, all tagged TaccuinoRecord so ClearPage removes them.</summary>
    private static void Notebook(GameObject notebook, GameObject tableInfo, GameObject startDay)
    {
        GameObject pcSkills = Prefab("PCSkills", "PCSkillsManager", "HelpButton").Tagged("TaccuinoRecord")
            .Wire("PCSkillsManager", "skillIncrementConfirmWindowPrefab",
                Prefab("ConfirmSkillIncrementWindowCanvas", "ConfirmSkillIncrementWindowCanvas"));
        // Each skill's label is also found by a tag: the skill's description in upper case.
        foreach (string skill in new[] { "Competence", "Charisma", "Insight", "Luck" })
            pcSkills.Wire("PCSkillsManager", skill.ToLowerInvariant() + "Value",
                Part(pcSkills, skill + "Value", "Text").Tagged(skill.ToUpperInvariant()));

        // An employee's row: EmployeeStopTaskWindowCanvas finds its task progress by name.
        GameObject employeeRecord = Prefab("EmployeeRecord", "EmployeeRecord", "HelpButton").Tagged("TaccuinoRecord");
        employeeRecord.Wire("EmployeeRecord", "underTaskElements", Part(employeeRecord, "TaskElements"));

        notebook
            .Wire("TaccuinoWindowCanvas", "page1", Child(notebook, "ElementPosition1"))
            .Wire("TaccuinoWindowCanvas", "page2", Child(notebook, "ElementPosition2"))
            .Wire("TaccuinoWindowCanvas", "tableGameInfo", tableInfo)
            .Wire("TaccuinoWindowCanvas", "startDayCanvas", startDay)
            .Wire("TaccuinoWindowCanvas", "employeeRecordPrefab", employeeRecord
                .Wire("EmployeeRecord", "EmployeeFireWindowPrefab", Prefab("EmployeeFireWindowCanvas", "EmployeeFireWindowCanvas"))
                .Wire("EmployeeRecord", "EmployeeStopTaskWindowPrefab", Prefab("EmployeeStopTaskWindowCanvas", "EmployeeStopTaskWindowCanvas")))
            .Wire("TaccuinoWindowCanvas", "itemRecordPrefab", Prefab("InventoryItemRecord", "InventoryItemRecord", "AudioSource").Tagged("TaccuinoRecord")
                .Wire("InventoryItemRecord", "taskWindowPrefab", TaskWindowPrefab())
                .Wire("InventoryItemRecord", "trashItemWindowPrefab", Prefab("TrashItemWindowCanvas", "AudioSource", "TrashItemWindowCanvas")))
            .Wire("TaccuinoWindowCanvas", "pcInfoPrefab", Prefab("PCInfo", "PCInfo", "HelpButton").Tagged("TaccuinoRecord"))
            .Wire("TaccuinoWindowCanvas", "pcSkillsPrefab", pcSkills)
            .Wire("TaccuinoWindowCanvas", "pcStoryPrefab", Prefab("PCStory", "PCStory", "HelpButton").Tagged("TaccuinoRecord"))
            .Wire("TaccuinoWindowCanvas", "shopInfoPrefab", Prefab("ShopWorldDetails", "ShopWorldDetails").Tagged("TaccuinoRecord"))
            .Wire("TaccuinoWindowCanvas", "eventsInfoPrefab", Prefab("EventsWorldDetails", "EventsWorldDetails").Tagged("TaccuinoRecord"))
            .Wire("TaccuinoWindowCanvas", "listEmptyPrefab", Prefab("ListEmpty", "Text").Tagged("TaccuinoRecord"));
        // Opened by the notebook buttons (GameInfo, TableGameInfo), which switch it on.
        notebook.Inactive();
    }

    /// <summary>The job window of an item: TaskWindow greys out the first Button under its frame, its TaskButton.</summary>
    private static GameObject TaskWindowPrefab()
    {
        GameObject window = Prefab("TaskWindowCanvas", "TaskWindow");
        Part(Part(window, "GenericWindow"), "TaskButton", "Button");
        return window;
    }

    /// <summary>The end of the day (EndDayManager finds "WeeklyStats" by name in its Awake).</summary>
    private static GameObject EndDayCanvas()
    {
        GameObject canvas = Root("EndDayCanvas", "EndDayManager", "Animator", "CanvasResolutionRegulator")
            .Wire("EndDayManager", "connectionProblemWindowPrefab", ConnectionProblemWindowPrefab())
            .Wire("EndDayManager", "completedWindow", Comp(GenericWindowPrefab(), "GenericWindow"));
        canvas.Wire("EndDayManager", "goPremiumNoAdsButton", Child(canvas, "GoPremiumNoAdsButton", "Button", "GetPaidVersionButton"));
        GameObject weekly = Child(canvas, "WeeklyStats");
        Child(weekly, "CloudSaveButton", "Button");
        Child(weekly, "LeaderboardsButton", "Button");
        // The week's figures are on the weekly panel, hidden with it on the other days.
        foreach (string stat in new[] { "Profit", "Expense", "Balance", "Sells", "Purchases", "Customers", "Costs" })
            canvas.Wire("EndDayManager", "weekly" + stat + "Text", Child(weekly, "weekly" + stat + "Text", "Text"));
        return canvas;
    }

    /// <summary>The scan window of the balloon and its scan buttons; the expert's answer is a
    /// GenericWindow with its own script.</summary>
    private static GameObject ScanWindowPrefab()
    {
        return Prefab("ScanWindowCanvas", "ScanWindowCanvas", "ShareManager", "HelpButton")
            .Wire("ScanWindowCanvas", "expertWindowPrefab", Prefab("CallExpertWindowCanvas", "AudioSource", "GenericWindow", "CallExpertWindowCanvas"));
    }

    /// <summary>The auction monitor an auction ad opens: its pages are children (each finds the
    /// manager with GetComponentInParent); the storage list needs its four item sections.</summary>
    private static GameObject AuctionCanvasPrefab()
    {
        GameObject canvas = Prefab("AuctionCanvas", "AuctionCanvasManager", "AudioSource");
        GameObject storageList = Part(canvas, "BuyStorageMainPage", "AuctionBuyStorageMainPageManager");
        List<GameObject> sections = new List<GameObject>();
        for (int i = 0; i < 4; i++) sections.Add(Part(storageList, "ItemSection" + i));
        storageList.Wire("AuctionBuyStorageMainPageManager", "itemSectionsList", sections);
        return canvas
            .Wire("AuctionCanvasManager", "buyMainPage", Part(canvas, "BuyMainPage", "AuctionBuyMainPageManager"))
            .Wire("AuctionCanvasManager", "buyAuctionPage", Part(canvas, "BuyAuctionPage", "AuctionPageManager", "AudioSource"))
            .Wire("AuctionCanvasManager", "buyStorageMainPage", storageList)
            .Wire("AuctionCanvasManager", "buyStorageAuctionPage", Part(canvas, "BuyStorageAuctionPage", "AuctionPageManager", "AudioSource", "StorageAuctionDoor", "Animator"))
            .Wire("AuctionCanvasManager", "sellMainPage", Part(canvas, "SellMainPage", "AuctionSellMainPageManager"))
            .Wire("AuctionCanvasManager", "alertWindow", Part(canvas, "AlertWindow", "AuctionAlertWindowManager"));
    }

    #endregion

    #region DA_EndGameWin, DB_EndGameLose, EA_Credits

    private static void EndGameWin()
    {
        Controllers();
        MainCamera();
        // InfiniteModeWindowCanvas calls EndGameLinks.ContinueGame in this scene.
        GameObject canvas = Root("EndGameWinCanvas", "EndGameWinCanvas", "EndGameLinks", "EndGameMenu", "AudioSource", "CanvasResolutionRegulator")
            .Wire("EndGameLinks", "infiniteModeWindowPrefab", InfiniteModeWindowPrefab());
        Child(canvas, "Description", "Text");
        Child(canvas, "GetPaidVersionButton", "Button", "GetPaidVersionButton");
    }

    private static void EndGameLose()
    {
        Controllers();
        MainCamera();
        GameObject canvas = Root("EndGameLoseCanvas", "EndGameLoseCanvas", "EndGameLinks", "EndGameMenu", "AudioSource", "CanvasResolutionRegulator")
            .Wire("EndGameLinks", "infiniteModeWindowPrefab", InfiniteModeWindowPrefab());
        Child(canvas, "Description", "Text");
    }

    private static void Credits()
    {
        Controllers();
        MainCamera();
        Root("CreditsCanvas", "CreditsCanvas", "SocialButton", "CanvasResolutionRegulator");
        // CreditsScrollingText fills "ScrollRect/Text" (looked up from a root) and scrolls its
        // scrollbar from the top (1) down; at 0 it goes back to the menu.
        Child(Root("ScrollRect", "ScrollRect"), "Text", "Text");
        GameObject scrollbar = Root("Scrollbar", "Scrollbar", "CreditsScrollingText");
        scrollbar.GetComponent<Scrollbar>().value = 1f;
    }

    #endregion

    #region Animator controllers

    /// <summary>
    /// The state machines the code relies on, by the name of the object the Animator is on (a copy of
    /// a prefab answers to the prefab's name). Lengths are the clips' seconds; Event lists the
    /// animation-event methods a clip calls at its end (methods nothing in the code calls).
    /// </summary>
    private static void Controllers()
    {
        // MainGameDirector clears every bool, then sets the phase's own; "Load" (read by the states'
        // behaviours) says a saved phase resumes. GameStart picks the phase of the loaded game.
        AnimatorController director = new AnimatorController();
        director.State("GameStart", 0f, Behaviours("MGD_GameStart"));
        foreach (string phase in new[] { "StartDay", "MainGame", "EndDay", "EndGameWin", "EndGameLose" })
        {
            director.State(phase, 0f, Behaviours("MGD_" + phase));
            director.AnyState.Add(When(phase, phase));
        }
        Animator.Controllers["MainGameDirector"] = director;

        // The scene fader (LevelManager): it covers the screen, FadeDone lets LevelManager load, and on
        // arrival ("fadeIn", set in OnLevelWasLoaded) it uncovers and removes itself.
        AnimatorController fader = new AnimatorController();
        // FaderCanvass waits for "fadeOut" to clear before loading, so it starts set.
        fader.Defaults["fadeOut"] = true;
        fader.State("FadeOut", 0.5f).Event("FadeDone").To("FadeIn", false, "fadeIn");
        fader.State("FadeIn", 0.5f).Event("ExecuteDestroy");
        Animator.Controllers["FaderCanvass"] = fader;

        // EndDayManager's fade between days.
        AnimatorController fadingPanel = new AnimatorController();
        fadingPanel.State("Clear").To("Fade", false, "Play");
        fadingPanel.State("Fade", 0.5f).To("Clear", true);
        Animator.Controllers["FadingPanelCanvas"] = fadingPanel;

        // The start-of-day journal: it pops in (StartDayPopupIn), moves away while the notebook is open
        // ("move", from GameInfo and the notebook), and on "exit" (the OPEN sign) leaves; the end of
        // the exit clip clears the sign and opens the shop. Initialize clears "exit" for the next day.
        AnimatorController journal = new AnimatorController();
        // ("exit" is checked first, so the sign always opens the shop.)
        // "move" is a trigger (GameInfo sets it so); the notebook's SetBool on it sets the trigger.
        journal.Triggers.Add("move");
        journal.State("PopIn", 0.5f, Behaviours("StartDayPopupIn")).To("Exit", false, "exit").To("Away", true, "move");
        journal.State("Away", 0.5f).To("Exit", false, "exit").To("PopIn", true, "move");
        journal.State("Exit", 0.5f).Event("ClearCartello").Event("OpenShop").To("PopIn", false, "!exit");
        Animator.Controllers["StartDayCanvass"] = journal;

        // The notebook: TaccuinoGo sets "move", the clip's end (AnimationDone) clears it.
        AnimatorController notebook = new AnimatorController();
        notebook.State("Idle").To("Move", false, "move");
        notebook.State("Move", 0.4f).Event("AnimationDone").To("Idle", false, "!move");
        Animator.Controllers["TaccuinoWindowCanvas"] = notebook;

        // The table's notebook corner: out opens the notebook (TableGameInfo waits for IsIn false).
        AnimatorController tableInfo = new AnimatorController();
        tableInfo.State("TaccuinoMGIn", 0.5f, Behaviours("TaccuinoMGIn")).To("TaccuinoMGOut", false, "taccuinoMGGoOut");
        tableInfo.State("TaccuinoMGOut", 0.5f, Behaviours("TaccuinoMGOut")).To("TaccuinoMGIn", false, "taccuinoMGGoIn");
        Animator.Controllers["TableGameInfo"] = tableInfo;

        // The table's change badge: "Showing" holds while it plays (the watchers wait for it).
        AnimatorController badge = new AnimatorController();
        badge.State("Idle").To("ShowInventoryChange", false, "ShowInventoryChange");
        badge.State("ShowInventoryChange", 1f, Behaviours("ShowInventoryChange")).To("Idle", true);
        Animator.Controllers["InventoryChangeElement"] = badge;

        // The cash counter's difference: no new difference while one plays.
        AnimatorController cash = new AnimatorController();
        cash.State("WaitForDifference", 0f, Behaviours("InventoryCashWaitForDifference")).To("ShowDifference", false, "ShowDifference");
        cash.State("ShowDifference", 1f, Behaviours("InventoryCashShowDifference")).To("WaitForDifference", true);
        Animator.Controllers["InventoryCash"] = cash;

        // The customer's balloon: PopIn/PopOut only when "IsIn" says it is out/in.
        AnimatorController balloon = new AnimatorController();
        balloon.State("BaloonOut", 0.3f, Behaviours("BaloonOutBehaviour")).To("BaloonIn", false, "PopIn");
        balloon.State("BaloonIn", 0.3f, Behaviours("BaloonInBehaviour")).To("BaloonOut", false, "PopOut");
        Animator.Controllers["NPCBaloon"] = balloon;

        // The balloon's buttons pop on "pop" when not in; they are the blank children SceneWiring makes
        // for NPCBaloon's button fields, so they carry the fields' names.
        foreach (string button in new[] { "letsSeeButton", "letsDealButton", "noDealButton", "choiceButton0", "choiceButton1",
            "choiceButton2", "brainwashButton", "scanNPCButton", "scanItemButton" })
        {
            AnimatorController pop = new AnimatorController();
            pop.State("ButtonOut", 0f, Behaviours("ButtonPopOutBehaviour")).To("ButtonPopIn", false, "pop");
            pop.State("ButtonPopIn", 0.3f, Behaviours("ButtonPopInBehaviour")).To("ButtonPopped", true);
            pop.State("ButtonPopped", 0f, Behaviours("ButtonPoppedBehaviour"));
            Animator.Controllers[button] = pop;
        }

        // A customer (NPCQueue's prefab): enters at place 4, then each step to place n ends with
        // Enter<n> and Stay (which lets Update ask for the next step); at the counter the NPC comes to
        // the front and begins to speak. SkipQueueTo<n> (the skip-queue option) puts it at place n.
        AnimatorController npc = new AnimatorController();
        npc.State("Outside").To("EnterShop", false, "EnterShop");
        npc.State("EnterShop", 1f).To("MoveTo3", true, "MoveTo3");
        for (int place = 3; place >= 0; place--)
        {
            AnimatorControllerState step = npc.State("MoveTo" + place, 1f).Event("Enter" + place).Event("Stay");
            if (place > 0) step.To("MoveTo" + (place - 1), false, "MoveTo" + (place - 1));
            else step.Event("PrimoPiano").Event("BeginSpeech");
        }
        for (int place = 0; place <= 4; place++)
        {
            AnimatorControllerState skip = npc.State("SkipQueueTo" + place, 0.5f);
            if (place > 0) skip.To("MoveTo" + (place - 1), false, "MoveTo" + (place - 1));
            npc.AnyState.Add(When("SkipQueueTo" + place, "SkipQueueTo" + place));
        }
        Animator.Controllers["NPCAsset"] = npc;

        // The item sheet slides in and out (SetPaperMoveOff, called by nothing in the code, ends the
        // move out).
        AnimatorController sheet = new AnimatorController();
        sheet.State("Idle").To("MoveIn", false, "MoveIn").To("MoveOut", false, "MoveOut");
        sheet.State("MoveIn", 0.5f).To("MoveOut", false, "MoveOut");
        sheet.State("MoveOut", 0.5f).Event("SetPaperMoveOff").To("MoveIn", false, "MoveIn").To("Idle", false, "!MoveOut");
        Animator.Controllers["ItemDetails"] = sheet;

        // The trade controls come in; the clip's end (AnimationDone) clears "comeIn".
        AnimatorController controls = new AnimatorController();
        controls.State("Idle").To("ComeIn", false, "comeIn");
        controls.State("ComeIn", 0.5f).Event("AnimationDone").To("Idle", false, "!comeIn");
        Animator.Controllers["TableControls"] = controls;

        // The end-of-day panel.
        AnimatorController endDay = new AnimatorController();
        endDay.State("Out").To("In", false, "MoveIn");
        endDay.State("In", 0.5f).To("Out", false, "!MoveIn");
        Animator.Controllers["EndDayCanvas"] = endDay;

        // The brainwash overlay removes itself at the end of its clip (Autokill).
        AnimatorController brainwash = new AnimatorController();
        brainwash.State("Brainwash", 2f).Event("Autokill");
        Animator.Controllers["BrainwashCanvas"] = brainwash;

        // The storage auction page opens on the unit's door; the door clip ends with its sound.
        AnimatorController storageDoor = new AnimatorController();
        storageDoor.State("OpenDoor", 1f).Event("PlayStorageDoorSound");
        Animator.Controllers["BuyStorageAuctionPage"] = storageDoor;
    }

    #endregion
}
