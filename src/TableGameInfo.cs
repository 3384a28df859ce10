/*
 * Shows a small animated notice on the table when the inventory size, employee count or reputation
 * changes or the visible outcome count grows, and opens the notebook on its inventory page from
 * the inventory button. Four coroutines started in Start each poll one value and share one notice
 * element: its text, its icon and its animator. Each waits until the animator's Showing bool is
 * false before reporting, so changes made while a notice plays are shown later as one combined
 * difference. The first value each watcher reads is stored only as a baseline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TableGameInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject taccuinoWindow;
    [SerializeField]
    private GameObject inventoryButtonObject;

    [SerializeField]
    private GameObject inventoryChangeElement;

    [SerializeField]
    private Sprite itemImage;

    [SerializeField]
    private Sprite employeeImage;

    [SerializeField]
    private Sprite badGuyImage;

    [SerializeField]
    private Sprite goodGuyImage;

    [SerializeField]
    private Sprite outcomeImage;

    private Transform inventoryChangeText;

    private Transform inventoryChangeIcon;

    private Button inventoryButton;

    private Animator inventoryChangeAnimator;

    [SerializeField]
    private bool isIn = true;

    private int inventoryCount = -1;
    private int employeeCount = -1;
    private int reputationCount = -1;
    private int outcomeCount = -1;

    /// <summary>
    /// Read by IEInventoryButton, which waits for it to become false.
    /// </summary>
    public bool IsIn
    {
        get
        {
            return isIn;
        }

        set
        {
            isIn = value;
        }
    }

    private void Start()
    {
        inventoryChangeText = inventoryChangeElement.transform.Find("InventoryChangeText");
        inventoryChangeIcon = inventoryChangeElement.transform.Find("InventoryChangeIcon");
        // Cached once; the watchers and the notice methods all reuse these references.
        inventoryButton = inventoryButtonObject.GetComponent<Button>();
        inventoryChangeAnimator = inventoryChangeElement.GetComponent<Animator>();

        StartCoroutine(InventoryAnimationWatcher());
        StartCoroutine(EmployeeAnimationWatcher());
        StartCoroutine(ReputationAnimationWatcher());
        StartCoroutine(OutcomeAnimationWatcher());
    }

    private void OnDestroy()
    {
        StopCoroutine(IEInventoryButton());
        StopCoroutine(InventoryAnimationWatcher());
        StopCoroutine(EmployeeAnimationWatcher());
        StopCoroutine(ReputationAnimationWatcher());
        StopCoroutine(OutcomeAnimationWatcher());
    }

    private IEnumerator InventoryAnimationWatcher()
    {
        while(true)
        {
            // Example: inventory goes from 4 to 6 while another notice plays; when Showing clears,
            // one +2 notice is shown.
            yield return new WaitUntil(() => !inventoryChangeAnimator.GetBool("Showing") && ShopManager.Instance.GetNumberOfItemsInInventory() != inventoryCount);
            if (inventoryCount != -1)
            {
                ShowInventoryChange(true, inventoryCount, ShopManager.Instance.GetNumberOfItemsInInventory());
            }
            inventoryCount = ShopManager.Instance.GetNumberOfItemsInInventory();
        }
    }

    private IEnumerator EmployeeAnimationWatcher()
    {
        while (true)
        {
            yield return new WaitUntil(() => !inventoryChangeAnimator.GetBool("Showing") &&  ShopManager.Instance.TotalEmployeeCount() != employeeCount);
            if (employeeCount != -1)
            {
                ShowInventoryChange(false, employeeCount, ShopManager.Instance.TotalEmployeeCount());
            }
            employeeCount = ShopManager.Instance.TotalEmployeeCount();
        }
    }

    private IEnumerator ReputationAnimationWatcher()
    {
        while (true)
        {
            yield return new WaitUntil(() => !inventoryChangeAnimator.GetBool("Showing") && GameManager.Instance.Game.Reputation != reputationCount);
            if (reputationCount != -1)
            {
                ShowReputationChange(reputationCount, GameManager.Instance.Game.Reputation);
            }
            reputationCount = GameManager.Instance.Game.Reputation;
        }
    }

    private IEnumerator OutcomeAnimationWatcher()
    {
        while (true)
        {
            // Uses greater-than, so only growth is shown; after a drop, the watcher waits until
            // the count exceeds the old stored value.
            yield return new WaitUntil(() => !inventoryChangeAnimator.GetBool("Showing") && GameManager.Instance.Game.GetVisibleEncounterOutcomeListCount() > outcomeCount);
            if (outcomeCount != -1)
            {
                ShowOutcomeChange();
            }
            outcomeCount = GameManager.Instance.Game.GetVisibleEncounterOutcomeListCount();
        }
    }

    private void ShowInventoryChange(bool itemsChanged, int prevValue, int nextValue)
    {
        int diff = nextValue - prevValue;
        // The sign is chosen here and the number is the absolute value, so 7 to 3 shows "-4" with
        // a red outline. The watchers call this only when the values differ, so diff is never
        // zero.
        inventoryChangeText.GetComponent<Text>().text = (diff > 0 ? "+" : "-") + Utils.GetLocalizedStringForNumber(Mathf.Abs(diff));
        inventoryChangeText.GetComponent<Outline>().effectColor = (diff > 0 ? TextManager.GREEN_TEXT_COLOR : TextManager.RED_TEXT_COLOR);

        // True picks the item icon; false is the employee path.
        inventoryChangeIcon.GetComponent<Image>().sprite = (itemsChanged ? itemImage : employeeImage);
        inventoryChangeIcon.GetComponent<Outline>().effectColor = (diff > 0 ? TextManager.GREEN_TEXT_COLOR : TextManager.RED_TEXT_COLOR);

        inventoryChangeAnimator.SetTrigger("ShowInventoryChange");
    }

    private void ShowReputationChange(int prevValue, int nextValue)
    {
        int diff = nextValue - prevValue;
        // Reputation notices show no number, only a good or bad icon chosen by the sign of the
        // change, on a black outline.
        inventoryChangeText.GetComponent<Text>().text = "";

        inventoryChangeIcon.GetComponent<Image>().sprite = (diff > 0 ? goodGuyImage : badGuyImage);
        inventoryChangeIcon.GetComponent<Outline>().effectColor = (TextManager.BLACK_TEXT_COLOR);

        inventoryChangeAnimator.SetTrigger("ShowInventoryChange");
    }

    private void ShowOutcomeChange()
    {
        // Cleared because the shared text may still hold the last inventory or employee number.
        inventoryChangeText.GetComponent<Text>().text = "";

        inventoryChangeIcon.GetComponent<Image>().sprite = outcomeImage;
        inventoryChangeIcon.GetComponent<Outline>().effectColor = (TextManager.BLACK_TEXT_COLOR);

        inventoryChangeAnimator.SetTrigger("ShowInventoryChange");
    }

    public void SetInventoryButton(bool state)
    {
        inventoryButton.interactable = state;
    }

    public void InventoryButton()
    {
        // Disabled first, so a second press can't start another coroutine while the table animates
        // out.
        SetInventoryButton(false);
        StartCoroutine(IEInventoryButton());
    }

    private IEnumerator IEInventoryButton()
    {
        GetComponent<Animator>().SetTrigger("taccuinoMGGoOut");
        // Waits until the animation sets IsIn to false, then opens the notebook on the inventory page.
        yield return new WaitUntil(() => !isIn);
        // The notebook object is activated before Initialize and TaccuinoGo are called on it in
        // inventory mode.
        taccuinoWindow.SetActive(true);
        taccuinoWindow.GetComponent<TaccuinoWindowCanvas>().Initialize((int)TaccuinoMode.INVENTORY, true);
        taccuinoWindow.GetComponent<TaccuinoWindowCanvas>().TaccuinoGo();
    }
}
