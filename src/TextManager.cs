/*
 * Builds, on request, the text the game shows to the player. Most methods turn a fixed key, or a
 * key built from an enum name or a numeric id, into localized text through Text, and Format then
 * fills the positional placeholders with money, numbers or other texts. Several builders read live
 * state from GameManager.Instance.Game or PCManager.Instance when called, so they need a loaded
 * game and show the values it holds at that moment. Composite messages add optional lines joined
 * by "\n" depending on flags or values. Nothing is cached, so each call uses whatever language the
 * LocalizationService holds at that time.
 */
using System;
using Localization;
using UnityEngine;

/// <summary>
/// Every text the game shows that is composed in code: each member reads its localization keys
/// from the LocalizationService and fills the {0}, {1}... placeholders with the values passed in.
/// Texts built from data use the keys named by the *Key helpers at the bottom (item and shop
/// names, articles, events, encounter outcomes): one entry per id or enum value.
/// Colours and sizes are Unity rich text (&lt;color=#RRGGBB&gt;, &lt;size=N&gt;).
/// </summary>
public static class TextManager
{
    /// <summary>
    /// Full-alpha text colours for callers of ColoredText, which writes only the red, green and
    /// blue channels, so changing the alpha here has no effect on the tag.
    /// </summary>
    public static readonly Color BLACK_TEXT_COLOR = new Color(0.15f, 0.15f, 0.15f, 1f);
    public static readonly Color EMP_TEXT_COLOR = new Color(0.12f, 0.35f, 0.65f, 1f);
    public static readonly Color GREEN_TEXT_COLOR = new Color(0.16f, 0.55f, 0.2f, 1f);
    public static readonly Color RECURRENT_TEXT_COLOR = new Color(0.55f, 0.25f, 0.7f, 1f);
    public static readonly Color RED_TEXT_COLOR = new Color(0.78f, 0.16f, 0.16f, 1f);

    /// <summary>
    /// Not localized, so the unknown-price marker reads the same in every language; PriceOrUnknown
    /// is the only place that returns it.
    /// </summary>
    private const string UNKNOWN_PRICE = "$ ???";

    #region Formatting
    public static string ColoredText(Color color, string text)
    {
        // Converting to Color32 turns each 0..1 channel into a 0..255 byte, so X2 always gives two
        // hex digits: Color(1, 0, 0) gives "<color=#FF0000>text</color>". The alpha byte is
        // dropped.
        Color32 color32 = color;
        return "<color=#" + color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2") + ">" + text + "</color>";
    }

    public static string SizedText(int size, string text)
    {
        // SizedText(24, "Hi") gives "<size=24>Hi</size>"; the size is written as a plain integer
        // with no unit.
        return "<size=" + size + ">" + text + "</size>";
    }

    /// <summary>
    /// "competence" gives "Competence"; null and empty strings are returned as they are. The upper
    /// case is culture-independent because object names are built with it too.
    /// </summary>
    public static string ToUpperCaseFirstLetter(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }
    #endregion

    #region Names
    public static string LocalizedItemName(int baseItemId)
    {
        // Id 12 reads key "itemName12"; ItemNameKey adds no separator, so each base item needs its
        // own entry.
        return Text(ItemNameKey(baseItemId));
    }

    public static string GetEncounterNPCName(EncounterNPC encounterNpc)
    {
        // Appending an enum uses its member name, so the key follows the enum. Renaming a member
        // silently changes the key that is looked up; the same holds for every "prefix_" + enum
        // key in this class.
        return Text("encounterNpcName_" + encounterNpc);
    }

    /// <summary>
    /// The profession in lower case ("expert"); callers capitalize it where it starts a line.
    /// </summary>
    public static string GetEmployeeName(EmployeeType employeeType)
    {
        return Text("employeeName_" + employeeType);
    }

    public static string GetJobDescription(EmployeeType employeeType)
    {
        return Text("employeeJob_" + employeeType);
    }

    public static string GetBuyerSeller(NPCType npcType)
    {
        return Text("npcType_" + npcType);
    }

    public static string GetReputationLevelName(PCReputation pcReputation)
    {
        return Text("reputation_" + pcReputation);
    }

    public static string ExperienceSlider(int famePoints, int nextLevelMinimumPoints)
    {
        // {0} is the fame the player has now and {1} is the minimum of the next level, both
        // formatted with the locale's number grouping.
        return Format("experienceSlider", Utils.GetLocalizedStringForNumber(famePoints), Utils.GetLocalizedStringForNumber(nextLevelMinimumPoints));
    }
    #endregion

    #region Generic words and buttons
    /// <summary>
    /// Plain labels: each one returns the localized text of its fixed key, with no placeholders to
    /// fill.
    /// </summary>
    public static string Ok() { return Text("ok"); }
    public static string Wait() { return Text("wait"); }
    public static string Warning() { return Text("warning"); }
    public static string OhNo() { return Text("ohNo"); }
    public static string CongratsTitle() { return Text("congratsTitle"); }
    public static string Continue() { return Text("continue"); }
    public static string JustOneMoreDay() { return Text("justOneMoreDay"); }
    public static string StartText() { return Text("auctionStart"); }
    public static string NotEnoughMoney() { return Text("notEnoughMoney"); }
    public static string NotEnoughWorkingLocations() { return Text("notEnoughWorkingLocations"); }
    public static string NotEnoughInventorySpace() { return Text("notEnoughInventorySpace"); }
    public static string HireEmployee() { return Text("hireEmployee"); }
    public static string FireEmployee() { return Text("fireEmployee"); }
    public static string StopTask() { return Text("stopTask"); }
    public static string BeginTask() { return Text("beginTask"); }
    public static string ShopRentButton() { return Text("shopRentButton"); }
    public static string ExpertRightButton() { return Text("expertRightButton"); }
    public static string ExpertWrongButton() { return Text("expertWrongButton"); }
    public static string AvailableInStartDay() { return Text("availableInStartDay"); }
    public static string MaxPCSkillLevelReached() { return Text("maxPCSkillLevelReached"); }

    /// <summary>
    /// Put before the price on the skill buttons, e.g. "+1 for $ " + "1,200".
    /// </summary>
    public static string PCSkillIncrementButtonPrefix() { return Text("pcSkillIncrementButtonPrefix"); }

    public static string BidText(int bid)
    {
        // The bid is formatted as money before being put into {0} of "auctionBid".
        return Format("auctionBid", Utils.GetLocalizedStringForMoney(bid));
    }

    public static string CallExpert()
    {
        // Reads CallExpertAvailable from the running game at each call, so the label must be
        // rebuilt after that value changes to stay current.
        return Format("callExpert", GameManager.Instance.Game.CallExpertAvailable);
    }

    public static string GPGLogin(bool loggedIn)
    {
        // The flag picks the action the button offers: a logged-in player sees the logout label,
        // otherwise the login label.
        return Text(loggedIn ? "gpgLogout" : "gpgLogin");
    }
    #endregion

    #region Operations, connection, saves
    public static string OperationInProgress() { return Text("operationInProgress"); }
    public static string OperationCompleted() { return Text("operationCompleted"); }
    public static string OperationFailed() { return Text("operationFailed"); }
    public static string ConnectionChecking() { return Text("connectionChecking"); }
    public static string ConnectionProblemDescription() { return Text("connectionProblemDescription"); }
    public static string AdRewardFailed() { return Text("adRewardFailed"); }
    public static string GetSavegameIssueDescription() { return Text("savegameIssueDescription"); }
    public static string GetBackupLoadedDescription() { return Text("backupLoadedDescription"); }
    public static string GetQuitGameDescription() { return Text("quitGameDescription"); }
    public static string RateUs() { return Text("rateUs"); }
    public static string MainMenuOverrideSaveTitle() { return Text("mainMenuOverrideSaveTitle"); }
    public static string MainMenuOverrideSaveDescription() { return Text("mainMenuOverrideSaveDescription"); }
    public static string GPGCloudDownloadOverrideSaveTitle() { return Text("gpgCloudDownloadOverrideSaveTitle"); }
    public static string GPGCloudDownloadOverrideSaveDescription() { return Text("gpgCloudDownloadOverrideSaveDescription"); }
    public static string GPGWindowNotLoggedIn() { return Text("gpgWindowNotLoggedIn"); }
    public static string GPGMenuHelpTitle() { return Text("gpgMenuHelpTitle"); }
    public static string GPGMenuHelpDescription() { return Text("gpgMenuHelpDescription"); }
    public static string ShareThisGame() { return Text("shareThisGame"); }

    public static string ShareText(ShareManager.ShareType shareType)
    {
        // One key per share type, e.g. "shareText_" followed by the member name of
        // ShareManager.ShareType.
        return Text("shareText_" + shareType);
    }
    #endregion

    #region Credits
    /// <summary>
    /// Credits lines: each one is a fixed key, filled only by the localization files.
    /// </summary>
    public static string CreditsProjectBy() { return Text("creditsProjectBy"); }
    public static string CreditsSelvitra() { return Text("creditsSelvitra"); }
    public static string CreditsWelnovio() { return Text("creditsWelnovio"); }
    public static string CreditsGraphicsBy() { return Text("creditsGraphicsBy"); }
    public static string CreditsMusicBy() { return Text("creditsMusicBy"); }
    public static string CreditsSoundBy() { return Text("creditsSoundBy"); }
    public static string CreditsLicense() { return Text("creditsLicense"); }
    public static string CreditsSpanishLoc() { return Text("creditsSpanishLoc"); }
    public static string CreditsGermanLoc() { return Text("creditsGermanLoc"); }
    public static string CreditsFrenchLoc() { return Text("creditsFrenchLoc"); }
    public static string CreditsPortugueseLoc() { return Text("creditsPortugueseLoc"); }
    public static string CreditsTurkishLoc() { return Text("creditsTurkishLoc"); }
    public static string CreditsAlphaTesters() { return Text("creditsAlphaTesters"); }
    public static string CreditsSpecialThanks() { return Text("creditsSpecialThanks"); }
    public static string CreditsJohnOliver() { return Text("creditsJohnOliver"); }
    public static string CreditsDisclaimer() { return Text("creditsDisclaimer"); }
    public static string CreditsBiggestThanks() { return Text("creditsBiggestThanks"); }
    public static string CreditsDrabelorMotto() { return Text("creditsDrabelorMotto"); }
    public static string CreditsEnough() { return Text("creditsEnough"); }
    #endregion

    #region Character creation, skills, level
    public static string PleaseFillInfo() { return Text("pleaseFillInfo"); }
    public static string StillPointsToAssign() { return Text("stillPointsToAssign"); }
    public static string ConfirmSkillIncrementTitle() { return Text("confirmSkillIncrementTitle"); }

    /// <summary>
    /// Names the skill, its value before and after, and the price PCSkillsManager will charge
    /// (the price of the current step).
    /// </summary>
    public static string ConfirmSkillIncrementDescription(PCSkill pcSkill)
    {
        // Example: a skill at 3 shows "3" and "4", and the price comes from
        // GetSkillIncrementPrice(3), the step the player is about to buy.
        int currentValue = GameManager.Instance.Game.Pc.GetPCSkillValue(pcSkill);
        int price = PCManager.Instance.GetSkillIncrementPrice(currentValue);
        return Format("confirmSkillIncrementDescription", PCSkillMethods.getLocalizedDescription(pcSkill),
            currentValue, currentValue + 1, Utils.GetLocalizedStringForMoney(price));
    }

    public static string SkillIncrementSuccess(string localizedSkillName)
    {
        return Format("skillIncrementSuccess", localizedSkillName);
    }

    public static string PCSkillsHelpTitle() { return Text("pcSkillsHelpTitle"); }
    public static string PCSkillsDescription() { return Text("pcSkillsDescription"); }

    public static string PCSingleSkillTitle(PCSkill pcSkill)
    {
        // Reuses the skill's localized description as the title, with only its first letter
        // capitalized; the rest keeps its original case.
        return ToUpperCaseFirstLetter(PCSkillMethods.getLocalizedDescription(pcSkill));
    }

    public static string PCSingleSkillDescription(PCSkill pcSkill)
    {
        // Help text for a single skill, keyed by the PCSkill member name.
        return Text("pcSkillHelp_" + pcSkill);
    }

    public static string PCLevRepHelpTitle() { return Text("pcLevRepHelpTitle"); }
    public static string PCLevRepHelpDescription() { return Text("pcLevRepHelpDescription"); }
    public static string MyStoryHelpTitle() { return Text("myStoryHelpTitle"); }
    public static string MyStoryHelpDescription() { return Text("myStoryHelpDescription"); }
    public static string PCStoryNoStory() { return Text("pcStoryNoStory"); }
    public static string NextLevelReachedTitle() { return Text("nextLevelReachedTitle"); }

    /// <summary>
    /// Names the level the player has now reached.
    /// </summary>
    public static string NextLevelReachedDescription()
    {
        // Uses Game.Level as it is when called, so it names whatever level the game holds at that
        // moment.
        return Format("nextLevelReachedDescription", PCLevelMethods.GetLocalizedDescription(GameManager.Instance.Game.Level));
    }
    #endregion

    #region Customers, trade, scanner
    public static string MyFirstPriceIs(int offer)
    {
        return Format("myFirstPriceIs", Utils.GetLocalizedStringForMoney(offer));
    }

    public static string WhatsYourPrice() { return Text("whatsYourPrice"); }

    /// <summary>
    /// The customer's line when the deal is closed: a buyer pays, a seller hands the item over;
    /// fakeAware is set when the player knows the item is a fake. {0} = the price, {1} = the
    /// customer's first name.
    /// </summary>
    public static string AcceptedOffer(NPC npc, int offer, bool fakeAware, bool isBuyer)
    {
        // The two flags pick one of four keys: buyer not aware gives "acceptedOfferBuyer", and
        // seller aware of a fake gives "acceptedOfferSellerFake". All four keys take the same two
        // placeholders.
        string key = "acceptedOffer" + (isBuyer ? "Buyer" : "Seller") + (fakeAware ? "Fake" : "");
        return Format(key, Utils.GetLocalizedStringForMoney(offer), npc.Generality.Name);
    }

    public static string WishMoreInsight() { return Text("wishMoreInsight"); }
    public static string ScanNPCHelpTitle() { return Text("scanNPCHelpTitle"); }
    public static string ScanNPCHelpDescription() { return Text("scanNPCHelpDescription"); }

    public static string NPCDetailSingleTitle(NPCSkill npcSkill)
    {
        // Title and help for one customer skill are separate entries, both keyed by the NPCSkill
        // member name.
        return Text("npcSkillName_" + npcSkill);
    }

    public static string NPCDetailSingleDescription(NPCSkill npcSkill)
    {
        return Text("npcSkillHelp_" + npcSkill);
    }

    /// <summary>
    /// The item sheet of the scanner and of the auction pages: what the item is (its description
    /// carries the dating), rarity and condition, the player's estimate ("$ ???" when there is
    /// none) and, when given, what the player paid for it.
    /// </summary>
    public static string ScannedItemDescription(Item item, int estimatedPrice, int paidPrice = 0)
    {
        // An item without its own description falls back to the localized name of its base item.
        // Only null or empty counts as missing, so a description of spaces is shown as it is.
        string description = string.IsNullOrEmpty(item.Description) ? LocalizedItemName(item.BaseItem.Id) : item.Description;
        string text = ToUpperCaseFirstLetter(description) + "\n\n"
            + Format("scannedItemRarity", RarityMethods.getDescription(item.FinalRarity)) + "\n"
            + Format("scannedItemConditions", QualityMethods.getDescription(item.Quality)) + "\n"
            + Format("scannedItemEstValue", PriceOrUnknown(estimatedPrice));
        // The paid line shows only for a positive price, so the default of 0 (and any negative
        // value) leaves it out.
        if (paidPrice > 0)
        {
            text += "\n" + Format("scannedItemPaid", Utils.GetLocalizedStringForMoney(paidPrice));
        }
        return text;
    }

    public static string ItemDetailsWhat() { return Text("itemDetailsWhat"); }

    public static string ItemDetailsRarity(Item item)
    {
        // The per-line variants use separate keys from ScannedItemDescription, so the item-details
        // page and the scanner sheet can be worded differently.
        return Format("itemDetailsRarity", RarityMethods.getDescription(item.FinalRarity));
    }

    public static string ItemDetailsConditions(Item item)
    {
        return Format("itemDetailsConditions", QualityMethods.getDescription(item.Quality));
    }

    public static string ItemDetailsEstValue(int estimatedPrice)
    {
        // A price of zero or less shows the unknown marker here too, as in the scanner sheet.
        return Format("itemDetailsEstValue", PriceOrUnknown(estimatedPrice));
    }

    public static string ItemDetailsPaid(int paid)
    {
        return Format("itemDetailsPaid", Utils.GetLocalizedStringForMoney(paid));
    }

    public static string CallExpertWindowTitle() { return Text("callExpertWindowTitle"); }

    public static string CallExpertFailWindowDescription(string itemName)
    {
        return Format("callExpertFailWindowDescription", itemName);
    }

    /// <summary>
    /// The expert's price against the player's earlier estimate (none when 0), whether the expert
    /// saw a fake, and whether the expert knows more than the player (competenceDowngraded is set
    /// when the expert's competence is above the player's).
    /// </summary>
    public static string CallExpertWindowDescription(int expertPrice, int playerEstimate, bool fakeDetected, string itemName, bool competenceDowngraded)
    {
        // Lines are added in a fixed order: the expert's price, the earlier estimate or its
        // absence, the fake notice only when detected, and last the competence comparison, which
        // is always present.
        string text = Format("callExpertWindowDescription", itemName, Utils.GetLocalizedStringForMoney(expertPrice));
        // Only a positive estimate counts as an earlier estimate; 0 or less picks the "no previous
        // estimate" text.
        text += "\n" + (playerEstimate > 0
            ? Format("callExpertPreviousEstimate", Utils.GetLocalizedStringForMoney(playerEstimate))
            : Text("callExpertNoPreviousEstimate"));
        if (fakeDetected)
        {
            text += "\n" + Text("callExpertFakeDetected");
        }
        text += "\n" + Text(competenceDowngraded ? "callExpertMoreCompetent" : "callExpertLessCompetent");
        return text;
    }
    #endregion

    #region Employees
    /// <summary>
    /// The ad of an employee looking for a job: who, which profession, what they would do.
    /// </summary>
    public static string GenerateNPCAdDescription(Employee employee)
    {
        // Active professions get the per-type text below, while every other profession gets the
        // generic passive sentence built from level and skill.
        string effect = EmployeeTypeMethods.IsEmployeeActive(employee.EmployeeType)
            ? GenerateActiveNPCEffectDescription(employee)
            : GeneratePassiveNPCEffectDescription(employee);
        // {0} full name, {1} profession in lower case, {2} level; the effect follows on its own
        // line.
        return Format("employeeAdDescription", employee.Generality.getFullName(), GetEmployeeName(employee.EmployeeType), employee.Level)
            + "\n" + effect;
    }

    /// <summary>
    /// What an employee who works on request does; the expert and the brainwasher also tell how
    /// many times a day.
    /// </summary>
    public static string GenerateActiveNPCEffectDescription(Employee employee)
    {
        // Only these two types pass a per-day count into {0}. Any other active type reads
        // "employeeEffect_" plus its name, with no placeholder filled.
        switch (employee.EmployeeType)
        {
            case EmployeeType.EXPERT:
                return Format("employeeEffect_EXPERT", employee.GetCallExpertPerDay());
            case EmployeeType.BRAINWASHER:
                return Format("employeeEffect_BRAINWASHER", employee.GetBrainwashPerDay());
            default:
                return Text("employeeEffect_" + employee.EmployeeType);
        }
    }

    /// <summary>
    /// A passive employee adds its level to the skill its profession helps.
    /// </summary>
    public static string GeneratePassiveNPCEffectDescription(Employee employee)
    {
        // {0} is the employee level and {1} the localized name of the skill the profession is tied
        // to.
        return Format("employeePassiveEffect", employee.Level, EmployeeTypeMethods.GetRelativeSkillLocalized(employee.EmployeeType));
    }

    public static string NewEmployee(Employee employee)
    {
        return Format("newEmployee", employee.Generality.getFullName(), GetEmployeeName(employee.EmployeeType));
    }

    public static string USureFireEmp(Employee employee)
    {
        return Format("uSureFireEmp", employee.Generality.getFullName(), GetEmployeeName(employee.EmployeeType));
    }

    public static string USureStopTask(Employee employee)
    {
        return Format("uSureStopTask", employee.Generality.getFullName());
    }

    /// <summary>
    /// The "already have one" message; withPremiumHint adds that the full version allows more.
    /// </summary>
    public static string AlreadyHaveEmployee(bool withPremiumHint)
    {
        // With withPremiumHint set, the premium sentence is added on a second line; without it
        // only the base text is returned.
        return Text("alreadyHaveEmployee") + (withPremiumHint ? "\n" + Text("alreadyHaveEmployeePremium") : "");
    }

    public static string NoHiredEmployees() { return Text("noHiredEmployees"); }

    /// <summary>
    /// The label on a running task's progress bar: the days it still needs.
    /// </summary>
    public static string ItemUnderTask(EmployeeTask task)
    {
        // Exactly 1 picks the singular key. Every other value, 0 included, goes to the plural
        // format with the number in {0}.
        return task.Life == 1 ? Text("itemUnderTaskOneDay") : Format("itemUnderTaskDays", task.Life);
    }

    public static string JobRequested() { return Text("jobRequested"); }

    /// <summary>
    /// What the employee will do on the item, for how much and for how many days.
    /// </summary>
    public static string JobRequestedDescription(Employee employee, Item item, int cost)
    {
        // One key per profession: {0} employee name, {1} item name, {2} cost as money, {3} the
        // days GetTaskLife computes for this item.
        return Format("jobRequested_" + employee.EmployeeType, employee.Generality.getFullName(), LocalizedItemName(item.BaseItem.Id),
            Utils.GetLocalizedStringForMoney(cost), employee.GetTaskLife(item));
    }

    public static string JobDone() { return Text("jobDone"); }

    /// <summary>
    /// The report of a finished task: the expert's estimate (and whether the item is a fake or hid
    /// a treasure), the restorer's new condition, the forger's new value and cost.
    /// </summary>
    public static string JobDoneDescription(Employee employee, InventoryItem inventoryItem, EmployeeTask task)
    {
        string employeeName = employee.Generality.getFullName();
        string itemName = LocalizedItemName(inventoryItem.Item.BaseItem.Id);
        // Computed once for all branches; an item with no positive estimate shows "$ ???".
        string estimate = PriceOrUnknown(inventoryItem.EstimatedPrice);
        switch (employee.EmployeeType)
        {
            case EmployeeType.EXPERT:
                string text = Format("jobDone_EXPERT", employeeName, itemName, estimate);
                // Both extra lines can appear together, the fake line first, then the treasure
                // line.
                if (inventoryItem.IdentifiedAsCounterfeit)
                {
                    text += "\n" + Text("jobDoneFake");
                }
                if (task.Treasure)
                {
                    text += "\n" + Text("jobDoneTreasure");
                }
                return text;
            case EmployeeType.RESTORER:
                // Reads the item's quality now, after the task, so the text reports the condition
                // that results from the restoration.
                return Format("jobDone_RESTORER", employeeName, itemName, QualityMethods.getDescription(inventoryItem.Item.Quality), estimate);
            case EmployeeType.FORGER:
                return Format("jobDone_FORGER", employeeName, itemName, estimate, Utils.GetLocalizedStringForMoney(task.Cost));
            default:
                // Professions without their own case get a report with only the name and the item,
                // and no value.
                return Format("jobDone_OTHER", employeeName, itemName);
        }
    }
    #endregion

    #region Shops
    public static string GenerateShopAdTitle(BaseShop baseShop)
    {
        // Shop id 3 reads "shopName3", the same way items are keyed by id.
        return Text(ShopNameKey(baseShop.Id));
    }

    /// <summary>
    /// The shop for rent against the current one: price, weekly rent, inventory slots, working
    /// places, customers in queue and fame.
    /// </summary>
    public static string GenerateShopAdDescription(BaseShop baseShop, BaseShop currentBaseShop)
    {
        // Placeholder order must match the localized text: {0} position, {1} price, {2} weekly
        // rent, then pairs of new against current for inventory {3}/{4}, working places {5}/{6},
        // queue {7}/{8} and fame {9}/{10}.
        return Format("shopAdDescription",
            GetPositionName(baseShop.Position),
            Utils.GetLocalizedStringForMoney(baseShop.Price),
            Utils.GetLocalizedStringForMoney(baseShop.WeeklyPrice),
            baseShop.InventorySize, currentBaseShop.InventorySize,
            baseShop.WorkingLocations, currentBaseShop.WorkingLocations,
            baseShop.MaximumQueueSize, currentBaseShop.MaximumQueueSize,
            baseShop.FamePoints, currentBaseShop.FamePoints);
    }

    public static string GenerateCurrentShopDescription(Shop shop)
    {
        BaseShop baseShop = shop.BaseShop;
        // {0} position, {1} inventory size, {2} working places, {3} queue size, {4} fame, {5}
        // weekly costs as computed by the shop itself instead of the base shop's WeeklyPrice.
        return Format("currentShopDescription",
            GetPositionName(baseShop.Position),
            baseShop.InventorySize,
            baseShop.WorkingLocations,
            baseShop.MaximumQueueSize,
            baseShop.FamePoints,
            Utils.GetLocalizedStringForMoney(shop.WeeklyCosts()));
    }

    public static string NewShop() { return Text("newShop"); }
    public static string NoItemsInInventory() { return Text("noItemsInInventory"); }
    public static string TrashItemTitle() { return Text("trashItemTitle"); }
    public static string TrashItemDescription() { return Text("trashItemDescription"); }
    #endregion

    #region Events, articles, gifts
    public static string DirectEventTitle(DirectEvent directEvent)
    {
        // Title and description of a direct event are keyed by its numeric id, e.g.
        // "directEventTitle7".
        return Text(DirectEventTitleKey(directEvent.Id));
    }

    /// <summary>
    /// The event's text with {0} = the event's amount (money for cash effects, else the signed
    /// number, e.g. "-20" for a percentage drop), {1} = what the effect touched (item, employee or
    /// skill names, empty when none) and {2} = the days the event lasts.
    /// </summary>
    public static string GenerateEventAdDescription(DirectEvent directEvent, string resolvedEffect)
    {
        // The amount shown is always ValueMax, even for events whose effect may apply a smaller
        // value.
        int value = directEvent.ValueMax;
        // Only the two cash effects get money formatting; every other effect shows a plain number,
        // keeping its sign.
        string valueText = directEvent.Effect == EventEffect.WIN_CASH || directEvent.Effect == EventEffect.LOSE_CASH
            ? Utils.GetLocalizedStringForMoney(value)
            : Utils.GetLocalizedStringForNumber(value);
        // Skill effects hand back the skill's enum name in lower case; the text shows its
        // localized name.
        PCSkill pcSkill;
        // The parse ignores case; text that names no PCSkill member is left as it is. A null
        // resolvedEffect fails the parse and becomes "" below, so {1} is never null.
        if ((directEvent.Effect == EventEffect.WIN_SKILL || directEvent.Effect == EventEffect.LOSE_SKILL)
            && Enum.TryParse(resolvedEffect, true, out pcSkill))
        {
            resolvedEffect = PCSkillMethods.getLocalizedDescription(pcSkill);
        }
        return Format(DirectEventDescriptionKey(directEvent.Id), valueText, resolvedEffect ?? "", directEvent.Life);
    }

    public static string OngoingEventTitle(DirectEvent directEvent)
    {
        // Shares the key of the event's announcement, so the title is the same before and while
        // the event runs.
        return DirectEventTitle(directEvent);
    }

    public static string OngoingEventDescription(DirectEvent directEvent)
    {
        // Passing null for the effect leaves {1} empty. A Life of 1 picks the singular "one day
        // left" text, and any other value the plural format.
        return GenerateEventAdDescription(directEvent, null) + "\n"
            + (directEvent.Life == 1 ? Text("ongoingEventOneDayLeft") : Format("ongoingEventDaysLeft", directEvent.Life));
    }

    public static string NoOngoingEvents() { return Text("noOngoingEvents"); }

    public static string DummyAdTitle(Article article)
    {
        // Article texts have no placeholders; id 5 reads "articleTitle5" and
        // "articleDescription5".
        return Text(ArticleTitleKey(article.Id));
    }

    public static string DummyAdDesc(Article article)
    {
        return Text(ArticleDescriptionKey(article.Id));
    }

    public static string GetRewardEffectTitle() { return Text("rewardEffectTitle"); }
    public static string GetRewardEffectDescription() { return Text("rewardEffectDescription"); }

    public static string RewardAdTitle(RewardEvent rewardEvent)
    {
        // Every gift shares one fixed title key.
        return Text("rewardAdTitle");
    }

    /// <summary>
    /// What the gift gave: the cash amount, or the names the effect returned.
    /// </summary>
    public static string RewardAdDescription(RewardEvent rewardEvent, string resolvedEffect)
    {
        // Cash gifts show EffectValue as money and do not use resolvedEffect.
        if (rewardEvent.Effect == EventEffect.WIN_CASH)
        {
            return Format("rewardAdDescriptionCash", Utils.GetLocalizedStringForMoney(rewardEvent.EffectValue));
        }
        // Only null falls back to the numeric value; an empty resolvedEffect is kept and fills {0}
        // with nothing.
        return Format("rewardAdDescription", resolvedEffect ?? Utils.GetLocalizedStringForNumber(rewardEvent.EffectValue));
    }

    public static string PreFailHelpTitle() { return Text("preFailHelpTitle"); }

    /// <summary>
    /// The emergency cash just received and how many more times it can come.
    /// </summary>
    public static string PreFailHelpDescription(int timesAvailable)
    {
        // The amount is the GameManager constant, and timesAvailable fills {1} unformatted.
        return Format("preFailHelpDescription", Utils.GetLocalizedStringForMoney(GameManager.PRE_FAIL_HELP_CASH_AMOUNT), timesAvailable);
    }
    #endregion

    #region Auctions
    public static string GetAuctionAdDescription(AuctionEvent auctionEvent, bool isAuctionDisabled, PCLevel pcLevelNeeded)
    {
        // One key per auction type, with the number of lots in {0}; the required level line is
        // added only when the auction is disabled.
        string text = Format("auctionAdDescription_" + auctionEvent.AuctionType, auctionEvent.ItemsNumber);
        if (isAuctionDisabled)
        {
            text += "\n" + Format("auctionAdLevelNeeded", PCLevelMethods.GetLocalizedDescription(pcLevelNeeded));
        }
        return text;
    }

    public static string GetAuctionAdButtonLabel(AuctionType auctionType)
    {
        // TO_SELL gets the sell label; every other auction type falls to the buy label.
        return Text(auctionType == AuctionType.TO_SELL ? "auctionAdButtonSell" : "auctionAdButtonBuy");
    }

    public static string GetAuctionBidder(string bidderName)
    {
        return Format("auctionBidder", bidderName);
    }

    public static string AuctionSureToExitTitle() { return Text("auctionSureToExitTitle"); }
    public static string AuctionSureToExitDescription() { return Text("auctionSureToExitDescription"); }
    public static string AuctionEndedTitle() { return Text("auctionEndedTitle"); }

    /// <summary>
    /// Who took the lot and for how much: the player, another bidder, or nobody (empty name).
    /// </summary>
    public static string AuctionEndedDescription(int bidValue, string bidderName)
    {
        // Both null and "" mean no bids, and this check comes first, so an empty name is never
        // compared with the nickname.
        if (string.IsNullOrEmpty(bidderName))
        {
            return Text("auctionEndedNoBids");
        }
        // The comparison is exact and case-sensitive against the player's current nickname.
        if (bidderName == GameManager.Instance.Game.Pc.Nickname)
        {
            return Format("auctionEndedWon", Utils.GetLocalizedStringForMoney(bidValue));
        }
        return Format("auctionEndedLost", bidderName, Utils.GetLocalizedStringForMoney(bidValue));
    }

    public static string GetAuctionWantToQuitTitle() { return Text("auctionWantToQuitTitle"); }
    public static string GetAuctionWantToQuitDescription() { return Text("auctionWantToQuitDescription"); }
    public static string GetAuctionWantToSellThisItemTitle() { return Text("auctionWantToSellThisItemTitle"); }
    public static string GetAuctionWantToSellThisItemDescription() { return Text("auctionWantToSellThisItemDescription"); }
    public static string GetAuctionItemSoldOnAuctionTitle() { return Text("auctionItemSoldOnAuctionTitle"); }
    public static string GetAuctionItemSoldOnAuctionDescription() { return Text("auctionItemSoldOnAuctionDescription"); }
    public static string AuctionSellResultTitle() { return Text("auctionSellResultTitle"); }

    /// <summary>
    /// An authentic item was sold for its auction price; a fake was found out and cost reputation.
    /// </summary>
    public static string AuctionSellResultDescription(AuctionSell auctionSell)
    {
        string itemName = LocalizedItemName(auctionSell.ItemOnAuction.Item.BaseItem.Id);
        // Authenticity decides the message: the sale price shows only for authentic items, and the
        // fake text receives just the item name.
        if (auctionSell.ItemOnAuction.Item.Authentic)
        {
            return Format("auctionSellResultSold", itemName, Utils.GetLocalizedStringForMoney(auctionSell.ItemOnAuctionSellingPrice));
        }
        return Format("auctionSellResultFake", itemName);
    }
    #endregion

    #region Encounters and story
    public static string OutcomeTitle(EncounterOutcome encounterOutcome)
    {
        // Outcome keys wrap the enum name, e.g. "outcome_" + name + "_title" and "_desc".
        return Text(OutcomeTitleKey(encounterOutcome));
    }

    public static string OutcomeDescription(EncounterOutcome encounterOutcome)
    {
        return Text(OutcomeDescriptionKey(encounterOutcome));
    }
    #endregion

    #region Tutorial, infinite mode, end of game
    public static string TutorialTipTitle() { return Text("tutorialTipTitle"); }

    public static string TutorialTipText(TutorialTip tutorialTip)
    {
        // One tip per TutorialTip member, keyed by its name.
        return Text("tutorialTip_" + tutorialTip);
    }

    public static string InfiniteModeTitle() { return Text("infiniteModeTitle"); }
    public static string InfiniteModeDescription() { return Text("infiniteModeDescription"); }

    public static string WinConditionCashDescription()
    {
        // The win thresholds come from GameManager constants, so the texts follow those values
        // without changes here.
        return Format("winConditionCashDescription", Utils.GetLocalizedStringForMoney(GameManager.CASH_TO_WIN));
    }

    public static string WinConditionDayDescription()
    {
        return Format("winConditionDayDescription", Utils.GetLocalizedStringForNumber(GameManager.DAYS_TO_WIN));
    }

    public static string WinConditionLevelDescription()
    {
        // Names the GRANDMASTER level through the same localized level names used elsewhere.
        return Format("winConditionLevelDescription", PCLevelMethods.GetLocalizedDescription(PCLevel.GRANDMASTER));
    }

    public static string LoseConditionCashDescription() { return Text("loseConditionCashDescription"); }
    public static string LoseConditionShopClosedDescription() { return Text("loseConditionShopClosedDescription"); }
    public static string LoseConditionTakenByMafiaDescription() { return Text("loseConditionTakenByMafiaDescription"); }
    public static string LoseConditionPrisonDescription() { return Text("loseConditionPrisonDescription"); }
    #endregion

    #region Keys and helpers
    /// <summary>
    /// Ids are appended directly: "itemName" + 42 gives "itemName42". The enum keys below put the
    /// name between "outcome_" and a suffix.
    /// </summary>
    private static string ItemNameKey(int baseItemId) { return "itemName" + baseItemId; }
    private static string ShopNameKey(int baseShopId) { return "shopName" + baseShopId; }
    private static string ArticleTitleKey(int articleId) { return "articleTitle" + articleId; }
    private static string ArticleDescriptionKey(int articleId) { return "articleDescription" + articleId; }
    private static string DirectEventTitleKey(int directEventId) { return "directEventTitle" + directEventId; }
    private static string DirectEventDescriptionKey(int directEventId) { return "directEventDescription" + directEventId; }
    private static string OutcomeTitleKey(EncounterOutcome encounterOutcome) { return "outcome_" + encounterOutcome + "_title"; }
    private static string OutcomeDescriptionKey(EncounterOutcome encounterOutcome) { return "outcome_" + encounterOutcome + "_desc"; }

    private static string GetPositionName(Position position)
    {
        // Shop positions are keyed by the Position member name.
        return Text("position_" + position);
    }

    private static string PriceOrUnknown(int price)
    {
        // Zero and negative prices both count as unknown, so a real price of 0 can't be shown
        // through this helper.
        return price > 0 ? Utils.GetLocalizedStringForMoney(price) : UNKNOWN_PRICE;
    }

    private static string Text(string key)
    {
        // Every lookup goes through the service singleton at call time; this class keeps no copy
        // of the texts.
        return LocalizationService.Instance.GetTextByKey(key);
    }

    private static string Format(string key, params object[] values)
    {
        // string.Format throws FormatException when the localized text uses a placeholder index
        // beyond the values passed, and values with no placeholder are ignored. Literal braces in
        // translations must be doubled.
        return string.Format(Text(key), values);
    }
    #endregion
}
