/*
 * Fills one inventory row for an InventoryItem and handles its buttons. Initialize draws the
 * item's sprite, condition, rarity and prices, then takes one of two paths. If an employee task is
 * already running on the item, it shows that task's progress and hides the repair, estimate and
 * forge buttons. Otherwise it decides, for each employee type, whether the button is hidden,
 * disabled or enabled, and caches the best free restorer's and expert's cost. TaskButton,
 * TrashItemButton and LockItemButton open windows or toggle the lock for the item stored by
 * Initialize, so Initialize must run before them.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemRecord : MonoBehaviour {
    /// <summary>
    /// Prefabs instantiated by TaskButton and TrashItemButton.
    /// </summary>
    [SerializeField] private GameObject taskWindowPrefab;
    [SerializeField] private GameObject trashItemWindowPrefab;

    [SerializeField] private Sprite lockedItemSprite;
    [SerializeField] private Sprite unlockedItemSprite;
    /// <summary>
    /// This object carries both the Image swapped between the locked and unlocked sprites and the
    /// Button whose interactability comes from IsItemLockable.
    /// </summary>
    [SerializeField] private GameObject lockButtonImage;
    [SerializeField] private AudioClip lockUnlockSound;

    [SerializeField] private GameObject itemImage;
    [SerializeField] private GameObject conditionsLayer;
    [SerializeField] private GameObject description;
    [SerializeField] private GameObject conditions;
    [SerializeField] private GameObject rarity;
    [SerializeField] private GameObject estimatedPriceValue;
    [SerializeField] private GameObject paidValue;
    [SerializeField] private GameObject underTaskElements;
    /// <summary>
    /// Stamps shown when the item is identified as counterfeit or estimated by an expert.
    /// </summary>
    [SerializeField] private GameObject timbroFake;
    [SerializeField] private GameObject timbroExpert;

    [SerializeField] private GameObject repairButton;
    [SerializeField] private GameObject estimateButton;
    [SerializeField] private GameObject forgeButton;
    [SerializeField] private GameObject trashItemButton;
    [SerializeField] private Sprite repairIcon;
    [SerializeField] private Sprite estimateIcon;
    [SerializeField] private Sprite forgeIcon;

    private InventoryItem inventoryItem;

    // Cost task
    private int estimateCost;
    private int restoreCost;

    /// <summary>
    /// Set in Initialize from the highest-level free expert, and only when estimating is possible;
    /// otherwise the previous value (0 at first) remains, and TaskButton passes that on.
    /// </summary>
    public int EstimateCost {
        get {
            return estimateCost;
        }

        set {
            estimateCost = value;
        }
    }

    /// <summary>
    /// Same rule as EstimateCost, using the highest-level free restorer.
    /// </summary>
    public int RestoreCost {
        get {
            return restoreCost;
        }

        set {
            restoreCost = value;
        }
    }

    /// <summary>
    /// Set while a button handler body runs and cleared at its end.
    /// </summary>
    private bool buttonPressed;

    private void Awake() {
    }

    /// <summary>
    /// Asks ShopManager for a running task first; the per-type button logic below runs only when
    /// the item has none. The trash button, lock button and stamps are updated in both cases.
    /// </summary>
    public void Initialize(InventoryItem inventoryItem) {
        this.inventoryItem = inventoryItem;
        // The sprite is loaded by the base item's SpriteName through AssetBundleManager.
        itemImage.GetComponent<Image>().sprite = AssetBundleManager.Instance.GetItemSprite(inventoryItem.Item.BaseItem.SpriteName);
        ItemAsset.SetConditionSprite(inventoryItem.Item.Quality, conditionsLayer.GetComponent<Image>());
        description.GetComponent<Text>().text = TextManager.ToUpperCaseFirstLetter(inventoryItem.Item.Description);
        conditions.GetComponent<Text>().text = QualityMethods.getDescription(inventoryItem.Item.Quality);
        conditions.GetComponent<Text>().color = QualityMethods.getColor(inventoryItem.Item.Quality);
        rarity.GetComponent<Text>().text = RarityMethods.getDescription(inventoryItem.Item.FinalRarity);
        rarity.GetComponent<Text>().color = RarityMethods.getColor(inventoryItem.Item.FinalRarity);
        // An EstimatedPrice of 0 means no estimate yet and is shown as "$ ???".
        estimatedPriceValue.GetComponent<Text>().text = inventoryItem.EstimatedPrice == 0 ? "$ ???" : Utils.GetLocalizedStringForMoney(inventoryItem.EstimatedPrice);
        paidValue.GetComponent<Text>().text = Utils.GetLocalizedStringForMoney(inventoryItem.Payed);

        EmployeeTask employeeTask = ShopManager.Instance.GetTaskByItem(inventoryItem);
        if (employeeTask != null) {
            // L'oggetto è in riparazione o stima
            repairButton.SetActive(false);
            estimateButton.SetActive(false);
            forgeButton.SetActive(false);
            // The employee named by the task determines both the icon and the total task length.
            Employee empWhoPerformTask = ShopManager.Instance.GetEmployee(employeeTask.EmployeeId);
            underTaskElements.transform.Find("CurrentTaskIcon").GetComponent<Image>().sprite = GetTaskIcon(empWhoPerformTask.EmployeeType);
            Slider sliderMask = underTaskElements.transform.Find("CurrentTaskSlider").GetComponent<Slider>();
            // The slider shows work done: its max is the whole task life for this item, and its
            // value is that total minus the remaining Life. E.g. a total of 10 with 4 left shows 6
            // of 10.
            int tot = empWhoPerformTask.GetTaskLife(inventoryItem.Item);
            sliderMask.maxValue = tot;
            sliderMask.value = tot - employeeTask.Life;
            // The label over the slider comes from TextManager for the running task.
            sliderMask.transform.Find("FillMask/FillArea/Text").GetComponent<Text>().text = TextManager.ItemUnderTask(employeeTask);
            underTaskElements.SetActive(true);
        } else {
            // L'oggetto non è in riparazione nè in stima
            underTaskElements.SetActive(false);
            // For each employee type: if no such employee is hired, the button is hidden;
            // otherwise it is shown, and enabled only when the item is eligible right now.
            if (ShopManager.Instance.HasEmployee(EmployeeType.RESTORER)) {
                var freeRestorerList = ShopManager.Instance.GetTaskableEmployeeList(EmployeeType.RESTORER);
                if (IsItemRestorable(freeRestorerList, inventoryItem)) {
                    // Serve restorer (variabile) ma non gli oggetti di qualità VERY GOOD (maxCoinTask)
                    repairButton.GetComponent<Button>().interactable = true;
                    // The cost sent to the task window comes from the highest-level free restorer.
                    Employee bestRestorer = Utils.GetHighestLevelEmployee(freeRestorerList);
                    restoreCost = bestRestorer.GetTaskCost(inventoryItem.Item);
                } else {
                    // NO freeRestorerList disponibili in riparazione
                    repairButton.GetComponent<Button>().interactable = false;
                }
                repairButton.SetActive(true);
            } else {
                repairButton.SetActive(false);
            }
            if (ShopManager.Instance.HasEmployee(EmployeeType.EXPERT)) {
                var freeExpertList = ShopManager.Instance.GetTaskableEmployeeList(EmployeeType.EXPERT);
                if (IsItemEstimable(freeExpertList, inventoryItem)) {
                    estimateButton.GetComponent<Button>().interactable = true;
                    Employee bestExpert = Utils.GetHighestLevelEmployee(freeExpertList);
                    estimateCost = bestExpert.GetTaskCost(inventoryItem.Item);
                } else {
                    // NO freeExpertList disponibili
                    estimateButton.GetComponent<Button>().interactable = false;
                }
                estimateButton.SetActive(true);
            } else {
                estimateButton.SetActive(false);
            }
            if (ShopManager.Instance.HasEmployee(EmployeeType.FORGER)) {
                var freeForgerList = ShopManager.Instance.GetTaskableEmployeeList(EmployeeType.FORGER);
                // No forge cost is cached; TaskButton sends 0 for forgers.
                forgeButton.GetComponent<Button>().interactable = IsItemForgeable(freeForgerList, inventoryItem);
                forgeButton.SetActive(true);
            } else {
                forgeButton.SetActive(false);
            }
        }
        // Trash eligibility is decided outside the task branch, so an item under a task can still
        // be trashed.
        trashItemButton.GetComponent<Button>().interactable = IsItemTrashable(inventoryItem);

        // Lock - Unlock item section
        if (inventoryItem.Locked) {
            lockButtonImage.GetComponent<Image>().sprite = lockedItemSprite;
        } else {
            lockButtonImage.GetComponent<Image>().sprite = unlockedItemSprite;
        }
        // The lock state can be changed only at the start of the day, but the sprite above always
        // reflects it.
        lockButtonImage.GetComponent<Button>().interactable = IsItemLockable();

        // Timbri di richiesta
        timbroFake.SetActive(inventoryItem.IdentifiedAsCounterfeit);
        // The expert stamp follows EstimatedByExpert, the same flag that blocks a second estimate.
        timbroExpert.SetActive(inventoryItem.EstimatedByExpert);
    }

    /// <summary>
    /// Each eligibility check needs a non-null, non-empty free list and the start of the day;
    /// restoring also rejects VERY_GOOD items.
    /// </summary>
    private bool IsItemRestorable(System.Collections.Generic.List<Employee> freeRestorerList, InventoryItem inventoryItem) {
        return freeRestorerList != null
            && freeRestorerList.Count != 0
            && inventoryItem.Item.Quality != Quality.VERY_GOOD
            && MainGameDirector.Instance.IsStartDay();
    }

    /// <summary>
    /// Items already estimated by an expert cannot be estimated again.
    /// </summary>
    private bool IsItemEstimable(System.Collections.Generic.List<Employee> freeExpertList, InventoryItem inventoryItem) {
        return freeExpertList != null
            && freeExpertList.Count != 0
            && !inventoryItem.EstimatedByExpert
            && MainGameDirector.Instance.IsStartDay();
    }

    /// <summary>
    /// Forging also depends on the item's own CanBeForged flag.
    /// </summary>
    private bool IsItemForgeable(System.Collections.Generic.List<Employee> freeForgerList, InventoryItem inventoryItem) {
        return freeForgerList != null
            && freeForgerList.Count != 0
            && inventoryItem.CanBeForged
            && MainGameDirector.Instance.IsStartDay();
    }

    private bool IsItemTrashable(InventoryItem inventoryItem) {
        // Trashing is refused only in the main game, and only when the first customer in the NPC
        // queue is buying this item; in every other case it is allowed.
        if (MainGameDirector.Instance.IsMainGame() && NPCQueue.Instance.IsFirstCustomerBuyingThisItem(inventoryItem)) {
            return false;
        }
        return true;
    }

    private bool IsItemLockable() {
        return MainGameDirector.Instance.IsStartDay();
    }

    /// <summary>
    /// Maps the employee type to its task icon; any other type logs an error and returns no sprite.
    /// </summary>
    private Sprite GetTaskIcon(EmployeeType empType) {
        switch (empType) {
            case EmployeeType.EXPERT:
                return estimateIcon;
            case EmployeeType.RESTORER:
                return repairIcon;
            case EmployeeType.FORGER:
                return forgeIcon;
            default:
                Debug.LogError("Icona task non assegnata per il tipo emp: " + empType);
                return null;
        }
    }

    /// <summary>
    /// Converts the button's string to an EmployeeType, then passes the item, the matching cached
    /// cost and the original string to a new TaskWindow; an unknown type gets a cost of -1.
    /// </summary>
    public void TaskButton(string employeeType) {
        if (!buttonPressed) {
            buttonPressed = true;
            GameObject window = Instantiate(taskWindowPrefab);
            EmployeeType empType = EmployeeTypeMethods.getEmployeeType(employeeType);
            int cost;
            switch (empType) {
                case EmployeeType.EXPERT:
                    cost = estimateCost;
                    break;

                case EmployeeType.RESTORER:
                    cost = restoreCost;
                    break;

                case EmployeeType.FORGER:
                    cost = 0;
                    break;

                default:
                    // ERROR
                    cost = -1;
                    break;
            }

            window.GetComponent<TaskWindow>().Initialize(inventoryItem, cost, employeeType);
            buttonPressed = false;
        }
    }

    public void TrashItemButton() {
        // open trash window canvas
        if (!buttonPressed) {
            buttonPressed = true;
            // The trash window is given this row's item.
            GameObject window = Instantiate(trashItemWindowPrefab);
            window.GetComponent<TrashItemWindowCanvas>().Initialize(inventoryItem);
            buttonPressed = false;
        }
    }

    public void LockItemButton() {
        if (!buttonPressed) {
            buttonPressed = true;
            // The sound plays through the Sfx source of the TaccuinoWindowCanvas found in the
            // scene.
            TaccuinoWindowCanvas currentInventory = FindObjectOfType<TaccuinoWindowCanvas>();
            currentInventory.Sfx.clip = lockUnlockSound;
            Utils.PlayEffectAudioSource(currentInventory.Sfx);
            if (inventoryItem.Locked) {
                // remove the lock
                inventoryItem.Locked = false;
                // change sprite to UNLOCKED
                lockButtonImage.GetComponent<Image>().sprite = unlockedItemSprite;
                // also unlock the "UnlockedItemsCanvas" item sprite
                FindObjectOfType<ShopAsset>().AddSprite(inventoryItem.Item);
            } else {
                // lock the item
                // tip starts -> lock item
                if (!OptionsService.IsTutorialTipHidden(TutorialTip.LOCK_ITEM)) {
                    // The tip window is created before the item is actually locked.
                    Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.LOCK_ITEM, true);
                }
                //tip ends -> lock item
                inventoryItem.Locked = true;
                // change sprite to LOCKED
                lockButtonImage.GetComponent<Image>().sprite = lockedItemSprite;
                // also remove the "UnlockedItemsCanvas" item sprite
                FindObjectOfType<ShopAsset>().RemoveSprite(inventoryItem.Item);
            }
            buttonPressed = false;
        }
    }

    private void DeactivateButtons() {
        estimateButton.GetComponent<Button>().interactable = false;
        repairButton.GetComponent<Button>().interactable = false;
    }
}
