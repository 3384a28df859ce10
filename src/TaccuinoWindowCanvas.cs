/*
 * Runs the notebook window with four tabs: employees, inventory, the player character and the
 * world. Each page has two slots, page1 and page2. Initialize picks the mode, resets to page 1,
 * works out pageTotal for that mode, fills the page and sets the arrow buttons. NextPage and
 * PrevPage move one page and refill it through PopulatePage. ClearPage destroys the previous
 * page's records and resets currentPosition, which GetFirstFreePosition uses to put the first
 * record on page1 and the second on page2. ExitWindow animates the notebook away and hands control
 * back to the start-day or main-game screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TaccuinoWindowCanvas : MonoBehaviour {
    /// <summary>
    /// Records per page, one on each half. Every page count and start index below divides or
    /// multiplies by it.
    /// </summary>
    private const int ITEMS_PER_PAGE = 2;
    private int mode;
    private int page;
    /// <summary>
    /// currentPosition is one more than the number of records placed on the current page, so 1
    /// means nothing has been placed yet.
    /// </summary>
    private int pageTotal, currentPosition = 1;
    private AudioSource sfx;
    [SerializeField]
    private AudioClip taccuinoSound;
    [SerializeField]
    private AudioClip pageSound;
    [SerializeField]
    private AudioClip stopTaskSound;
    [SerializeField]
    private GameObject listPrevButton;
    [SerializeField]
    private GameObject listNextButton;
    [SerializeField]
    private GameObject employeeRecordPrefab;
    [SerializeField]
    private GameObject itemRecordPrefab;
    [SerializeField]
    private GameObject pcInfoPrefab;
    [SerializeField]
    private GameObject pcSkillsPrefab;
    [SerializeField]
    private GameObject pcStoryPrefab;
    [SerializeField]
    private GameObject shopInfoPrefab;
    [SerializeField]
    private GameObject eventsInfoPrefab;
    [SerializeField]
    private GameObject listEmptyPrefab;
    [SerializeField]
    private GameObject exitButton;
    [SerializeField]
    private GameObject employeesButton;
    [SerializeField]
    private GameObject inventoryButton;
    [SerializeField]
    private GameObject pcButton;
    [SerializeField]
    private GameObject worldButton;
    [SerializeField]
    private GameObject employeeActive;
    [SerializeField]
    private GameObject inventoryActive;
    [SerializeField]
    private GameObject pcActive;
    [SerializeField]
    private GameObject worldActive;
    [SerializeField]
    private GameObject employeeInactive;
    [SerializeField]
    private GameObject inventoryInactive;
    [SerializeField]
    private GameObject pcInactive;
    [SerializeField]
    private GameObject worldInactive;
    [SerializeField]
    private GameObject page1;
    [SerializeField]
    private GameObject page2;
    [SerializeField]
    private GameObject tableGameInfo;
    [SerializeField]
    private GameObject startDayCanvas;
    
    /// <summary>
    /// Set in Awake, so this returns the instance that woke most recently.
    /// </summary>
    private static TaccuinoWindowCanvas instance;
    public static TaccuinoWindowCanvas Instance { get { return instance; } }
    public AudioSource Sfx { get { return sfx; } set { sfx = value; } }

    /*********************
     * Setup
     *********************/
    private void Awake()
    {
        instance = this;
        sfx = GetComponent<AudioSource>();
    }

    private void OnDestroy() {
        StopCoroutine(IEExitWindow());
    }


    /*********************
     * Aspect
     *********************/
    public void Initialize(int openMode, bool playSound = true)
    {
        exitButton.SetActive(true);
        if (playSound)
        {
            sfx.clip = taccuinoSound;
            Utils.PlayEffectAudioSource(sfx);
        }

        mode = openMode;
        ButtonsUpdate(mode);

        // Every call starts back at page 1, including calls from the tab buttons, so switching
        // tabs never keeps the old page.
        page = 1;
        switch (mode)
        {
            // Example: 5 employees give CeilToInt(5 / 2) = 3 pages. 0 employees give 0, which the
            // Max with page raises to 1, so there is always a page for the empty-list message.
            case (int)TaccuinoMode.EMPLOYEE:
                // employee
                pageTotal = Mathf.Max(Mathf.CeilToInt((float)(ShopManager.Instance.TotalEmployeeList().Count) / ITEMS_PER_PAGE), page);
                break;
            case (int)TaccuinoMode.INVENTORY:
                // items
                pageTotal = Mathf.Max(Mathf.CeilToInt((float)(GameManager.Instance.Game.Shop.InventoryList.Count) / ITEMS_PER_PAGE), page);
                break;
            // Page 1 holds the character info and skills, and each later page holds two story
            // panels of STORIES_PER_PAGE entries each. With n visible outcomes and S per panel,
            // the total is 1 + max(ceil(n / 2S), 1), which gives at least 2 pages even when n is
            // 0.
            case (int)TaccuinoMode.PC:
                // pc
                pageTotal = 1 + Mathf.Max(Mathf.CeilToInt((float)(GameManager.Instance.Game.GetVisibleEncounterOutcomeListCount()) / (ITEMS_PER_PAGE * PCStory.STORIES_PER_PAGE)), page);
                break;
            // Page 1 holds the shop info and one events panel, and each later page holds two
            // panels of EVENTS_PER_PAGE events. With E per panel, n ≤ E gives 1 page; otherwise
            // the total is 1 + max(ceil((n − E) / 2E), 1). For n = 3E + 1, 2E + 1 events remain,
            // ceil gives 2, and the total is 3.
            case (int)TaccuinoMode.WORLD:
                pageTotal = 1 + ((GameManager.Instance.Game.DirectEventList.Count > EventsWorldDetails.EVENTS_PER_PAGE) ? Mathf.Max(Mathf.CeilToInt((float)(GameManager.Instance.Game.DirectEventList.Count - EventsWorldDetails.EVENTS_PER_PAGE) / (ITEMS_PER_PAGE * EventsWorldDetails.EVENTS_PER_PAGE)), page) : 0);
                break;
            // An unknown mode gets one page. ButtonsUpdate and PopulatePage match none of their
            // branches for it, so the page stays empty.
            default:
                pageTotal = 1;
                break;
        }
        PopulatePage();

        // This runs after PopulatePage, so Initialize sets the arrows last. The world mode also
        // sets them inside PopulatePage.
        listPrevButton.SetActive(false);
        if (page == pageTotal) {
            listNextButton.SetActive(false);
        }
        else {
            listNextButton.SetActive(true);
        }

        // At most one tutorial window opens: the one for the mode just chosen, and only while its
        // tip is not marked hidden.
        if (mode == (int)TaccuinoMode.EMPLOYEE && !OptionsService.IsTutorialTipHidden(TutorialTip.EMPLOYEES)) {
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>()
                .Initialize(TutorialTip.EMPLOYEES);
        }

        if (mode == (int)TaccuinoMode.INVENTORY && !OptionsService.IsTutorialTipHidden(TutorialTip.INVENTORY)) {
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>()
                .Initialize(TutorialTip.INVENTORY);
        }

        if (mode == (int)TaccuinoMode.PC && !OptionsService.IsTutorialTipHidden(TutorialTip.PG_DETAILS)) {
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>()
                .Initialize(TutorialTip.PG_DETAILS);
        }
        if (mode == (int)TaccuinoMode.WORLD && !OptionsService.IsTutorialTipHidden(TutorialTip.EVENTS)) {
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>()
                .Initialize(TutorialTip.EVENTS);
        }
    }

    public void TaccuinoGo()
    {
        // The move flag plays the notebook's slide animation, and AnimationDone clears it.
        GetComponent<Animator>().SetBool("move", true);
    }

    public void AnimationDone()
    {
        GetComponent<Animator>().SetBool("move", false);
    }


    /*********************
    * Menu buttons
    *********************/
    public void EmployeeButton()
    {
        // Each tab button reopens the notebook in its own mode through Initialize, which
        // recomputes pageTotal and refills from page 1.
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);

        Initialize((int)TaccuinoMode.EMPLOYEE, true);
    }

    public void InventoryButton()
    {
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);

        Initialize((int)TaccuinoMode.INVENTORY, true);
    }

    public void PCButton()
    {
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);

        Initialize((int)TaccuinoMode.PC, true);
    }

    public void WorldButton()
    {
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);

        Initialize((int)TaccuinoMode.WORLD, true);
    }

    private void ButtonsUpdate(int mode)
    {
        // The tab for the current mode is made non-interactable and shows its Active art. The
        // other three stay clickable and show their Inactive art. A mode outside the four leaves
        // all of them unchanged.
        if (mode == (int)TaccuinoMode.EMPLOYEE)
        {
            employeesButton.GetComponent<Button>().interactable = false;
            inventoryButton.GetComponent<Button>().interactable = true;
            pcButton.GetComponent<Button>().interactable = true;
            worldButton.GetComponent<Button>().interactable = true;

            employeeActive.SetActive(true);
            inventoryActive.SetActive(false);
            pcActive.SetActive(false);
            worldActive.SetActive(false);

            employeeInactive.SetActive(false);
            inventoryInactive.SetActive(true);
            pcInactive.SetActive(true);
            worldInactive.SetActive(true);
        }

        if (mode == (int)TaccuinoMode.INVENTORY)
        {
            employeesButton.GetComponent<Button>().interactable = true;
            inventoryButton.GetComponent<Button>().interactable = false;
            pcButton.GetComponent<Button>().interactable = true;
            worldButton.GetComponent<Button>().interactable = true;

            employeeActive.SetActive(false);
            inventoryActive.SetActive(true);
            pcActive.SetActive(false);
            worldActive.SetActive(false);

            employeeInactive.SetActive(true);
            inventoryInactive.SetActive(false);
            pcInactive.SetActive(true);
            worldInactive.SetActive(true);
        }

        if (mode == (int)TaccuinoMode.PC)
        {
            employeesButton.GetComponent<Button>().interactable = true;
            inventoryButton.GetComponent<Button>().interactable = true;
            pcButton.GetComponent<Button>().interactable = false;
            worldButton.GetComponent<Button>().interactable = true;

            employeeActive.SetActive(false);
            inventoryActive.SetActive(false);
            pcActive.SetActive(true);
            worldActive.SetActive(false);

            employeeInactive.SetActive(true);
            inventoryInactive.SetActive(true);
            pcInactive.SetActive(false);
            worldInactive.SetActive(true);
        }

        if (mode == (int)TaccuinoMode.WORLD)
        {
            employeesButton.GetComponent<Button>().interactable = true;
            inventoryButton.GetComponent<Button>().interactable = true;
            pcButton.GetComponent<Button>().interactable = true;
            worldButton.GetComponent<Button>().interactable = false;

            employeeActive.SetActive(false);
            inventoryActive.SetActive(false);
            pcActive.SetActive(false);
            worldActive.SetActive(true);

            employeeInactive.SetActive(true);
            inventoryInactive.SetActive(true);
            pcInactive.SetActive(true);
            worldInactive.SetActive(false);
        }
    }


    /*********************
    * List Management
    *********************/
    public void NextPage()
    {
        sfx.clip = pageSound;
        Utils.PlayEffectAudioSource(sfx);
        // There is no bound check here. page stays within pageTotal only because the next button
        // is hidden once the last page is reached.
        listPrevButton.SetActive(true);

        page++;
        PopulatePage();

        if (page == pageTotal)
        {
            listNextButton.SetActive(false);
        }
    }

    public void PrevPage()
    {
        sfx.clip = pageSound;
        Utils.PlayEffectAudioSource(sfx);
        listNextButton.SetActive(true);

        // page is not checked against 1 either. The previous button, hidden on page 1, keeps it
        // from going lower.
        page--;
        PopulatePage();

        if (page == pageTotal)
        {
            listNextButton.SetActive(false);
        }
        if (page == 1)
        {
            listPrevButton.SetActive(false);
        }
    }

    public void ExitWindow()
    {
        exitButton.SetActive(false);
        StartCoroutine(IEExitWindow());
    }
    /// <summary>
    /// The half-second wait uses real time, so it still ends when Time.timeScale is 0. The page is
    /// cleared and the object hidden only after the slide animation has had that time.
    /// </summary>
    private IEnumerator IEExitWindow()
    {
        TaccuinoGo();
        yield return new WaitForSecondsRealtime(.5f);
        ClearPage();
        // Hiding the object does not cut off the rest of this step, so the lines below still run.
        this.gameObject.SetActive(false);
        // Control goes back according to the MainGameDirector animator flags. StartDay slides the
        // start-day canvas back in, and MainGame triggers the table info to enter. If both flags
        // are set, both run.
        if (MainGameDirector.Instance.gameObject.GetComponent<Animator>().GetBool("StartDay")) 
        {
            startDayCanvas.GetComponent<Animator>().SetBool("move", true);
        }
        if (MainGameDirector.Instance.gameObject.GetComponent<Animator>().GetBool("MainGame"))
        {
            tableGameInfo.GetComponent<Animator>().SetTrigger("taccuinoMGGoIn");
        }
    }

    public void PopulatePage()
    {
        // Clearing first removes the old page's records and resets currentPosition to 1. The slot
        // choice and the empty check below depend on that reset.
        ClearPage();

        if (mode == (int)TaccuinoMode.EMPLOYEE)
        {
            List<Employee> employeeList = ShopManager.Instance.TotalEmployeeList();
            // Example: page 3 gives start 4 and stop min(6, count). With 5 employees only index 4
            // is shown, and it goes in page1.
            int start = ITEMS_PER_PAGE * (page - 1);
            int stop = Mathf.Min(start + ITEMS_PER_PAGE, employeeList.Count);

            for (int i = start; i < stop; i++)
            {
                GameObject empRec = Instantiate(employeeRecordPrefab);
                empRec.transform.SetParent(GetFirstFreePosition(), false);
                empRec.GetComponent<EmployeeRecord>().Initialize(employeeList.ElementAt(i));
                currentPosition++;
            }

            // currentPosition still at 1 means the loop placed nothing. On page 1, where start is
            // 0, that happens only when the list is empty.
            if (currentPosition == 1)
            {
                ShowEmptyListElement(TextManager.NoHiredEmployees());
            }
        }

        if (mode == (int)TaccuinoMode.INVENTORY)
        {
            int start = ITEMS_PER_PAGE * (page - 1);
            List<InventoryItem> itemList = GameManager.Instance.Game.Shop.InventoryList;
            int stop = Mathf.Min(start + ITEMS_PER_PAGE, itemList.Count);

            for (int i = start; i < stop; i++)
            {
                GameObject itemRec = Instantiate(itemRecordPrefab);
                itemRec.transform.SetParent(GetFirstFreePosition(), false);
                itemRec.GetComponent<InventoryItemRecord>().Initialize(itemList.ElementAt(i));
                currentPosition++;
            }

            if (currentPosition == 1)
            {
                ShowEmptyListElement(TextManager.NoItemsInInventory());
            }
        }

        if (mode == (int)TaccuinoMode.PC)
        {
            // On page 1 the character info goes on the left half and the skills on the right.
            // Stories begin on page 2.
            if (page == 1) 
            {
                GameObject pcInfo = Instantiate(pcInfoPrefab);
                pcInfo.transform.SetParent(page1.transform, false);
                GameObject pcSkills = Instantiate(pcSkillsPrefab);
                pcSkills.transform.SetParent(page2.transform, false);
            }
            else {
                GameObject stream1 = Instantiate(pcStoryPrefab);
                stream1.GetComponent<PCStory>().Initialize(page, 1);
                stream1.transform.SetParent(page1.transform, false);

                // Page p has 2S(p − 2) stories before it, and its first panel takes S more. The
                // second panel is therefore added only when the count exceeds 2S(p − 2) + S.
                if (GameManager.Instance.Game.GetVisibleEncounterOutcomeListCount() 
                    > ITEMS_PER_PAGE * PCStory.STORIES_PER_PAGE * (page - 2) + PCStory.STORIES_PER_PAGE)
                {
                    GameObject stream2 = Instantiate(pcStoryPrefab);
                    stream2.GetComponent<PCStory>().Initialize(page, 2);
                    stream2.transform.SetParent(page2.transform, false);
                }
            }
        }

        if (mode == (int)TaccuinoMode.WORLD)
        {
            // The world mode sets the arrow buttons itself, and the previous button is shown on
            // every page after the first.
            if (page == 1)
            {
                GameObject shopInfo = Instantiate(shopInfoPrefab);
                shopInfo.transform.SetParent(page1.transform, false);
                GameObject event1 = Instantiate(eventsInfoPrefab);
                event1.GetComponent<EventsWorldDetails>().Initialize(page, 1 /*first on page*/);
                event1.transform.SetParent(page2.transform, false);
                listPrevButton.SetActive(false);
            }
            else
            {
                GameObject event1 = Instantiate(eventsInfoPrefab);
                event1.GetComponent<EventsWorldDetails>().Initialize(page, 1 /*first on page*/);
                event1.transform.SetParent(page1.transform, false);

                // Page p has E + 2E(p − 2) = 2E(p − 1) − E events before it, and its first panel
                // adds E. The second panel therefore appears only when the count exceeds 2E(p −
                // 1).
                if (GameManager.Instance.Game.DirectEventList.Count > EventsWorldDetails.EVENTS_PER_PAGE * ITEMS_PER_PAGE * (page - 1))
                {
                    GameObject event2 = Instantiate(eventsInfoPrefab);
                    event2.GetComponent<EventsWorldDetails>().Initialize(page, 2 /*second on page*/);
                    event2.transform.SetParent(page2.transform, false);
                }
                listPrevButton.SetActive(true);
            }

            // The pages up to p hold E + 2E(p − 1) = 2Ep − E events, so the next button is shown
            // while events remain beyond that. This code only ever turns it on; NextPage hides it
            // on the last page.
            if (GameManager.Instance.Game.DirectEventList.Count > 
                EventsWorldDetails.EVENTS_PER_PAGE * ITEMS_PER_PAGE * page - EventsWorldDetails.EVENTS_PER_PAGE)
            {
                listNextButton.SetActive(true);
            }
        }
    }

    private void ShowEmptyListElement(string text) 
    {
        GameObject emptyEl = Instantiate(listEmptyPrefab);
        // The empty message always goes on the left half, page1.
        emptyEl.transform.SetParent(page1.transform, false);
        emptyEl.GetComponentInChildren<Text>().text = text;
    }

    private void ClearPage()
    {
        currentPosition = 1;
        // Records are found by their TaccuinoRecord tag across the whole scene, so only tagged
        // objects are removed. Destroy takes effect at the end of the frame.
        foreach (GameObject item in GameObject.FindGameObjectsWithTag ("TaccuinoRecord"))
        {
            Destroy (item);
        }
    }

    private Transform GetFirstFreePosition()
    {
        // A page holds at most ITEMS_PER_PAGE records, so position 1 maps to page1 and 2 maps to
        // page2.
        return (currentPosition == 1) ? page1.transform : page2.transform;
    }

    public void PlayStopTaskSound()
    {
        // Reads the AudioSource straight from the component instead of the sfx field, so a source
        // assigned through Sfx is not used here.
        var audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.clip = stopTaskSound;
        Utils.PlayEffectAudioSource(audioSource);
    }
}
