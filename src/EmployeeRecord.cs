/*
 * Drives one row of the employee list. Initialize fills the details, portrait and experience stars
 * from an Employee, then asks ShopManager for the employee's task to choose between a stop-task
 * button with a progress slider and a fire button. EmployeeButton looks the task up again when
 * clicked and opens the matching confirmation window. The stop-task window receives this row's
 * GameObject so it can reset the row after the task is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmployeeRecord : MonoBehaviour
{
    private Employee employee;

    [SerializeField]
    private GameObject EmployeeFireWindowPrefab;

    [SerializeField]
    private GameObject EmployeeStopTaskWindowPrefab;

    [SerializeField]
    private GameObject underTaskElements;

    [SerializeField]
    private Sprite expStarSprite;

    [SerializeField]
    private Sprite estimateIcon;

    [SerializeField]
    private Sprite repairIcon;

    [SerializeField]
    private Sprite forgeIcon;

    /// <summary>
    /// Set while a confirmation window is being created and cleared once it is initialized.
    /// </summary>
    private bool buttonPressed;

    public void Initialize(Employee employee)
    {
        this.employee = employee;

        //pezzo di job info
        transform.Find("Details/NameValue").GetComponent<Text>().text = employee.Generality.getFullName();
        transform.Find("Details/ProfessionValue").GetComponent<Text>().text = TextManager.ToUpperCaseFirstLetter(EmployeeTypeMethods.getDescription(employee.EmployeeType));
        // Active employee types get the active-effect text, and all other types get the passive
        // one.
        transform.Find("Details/EffectValue").GetComponent<Text>().text = EmployeeTypeMethods.IsEmployeeActive(employee.EmployeeType)
            ? TextManager.GenerateActiveNPCEffectDescription(employee)
            : TextManager.GeneratePassiveNPCEffectDescription(employee);
        transform.Find("Details/CostValue").GetComponent<Text>().text = Utils.GetLocalizedStringForMoney(employee.Cost);

        Sprite employeeSprite = EmployeeTypeMethods.GetEmployeePortrait(employee.EmployeeType, employee.Level, true);

        // When no portrait is returned, the prefab's default image stays.
        if (employeeSprite != null)
        {
            transform.Find("Image").GetComponent<Image>().sprite = employeeSprite;
        }

        GameObject expImages = transform.Find("Details/ExperienceValue").gameObject;

        // Replaces the sprites of children "Liv1" through "Liv" + Level. For example, Level 3
        // fills Liv1, Liv2 and Liv3. Level 0 leaves every star unchanged.
        for (int i = 1; i <= employee.Level; i++)
        {
            expImages.transform.Find("Liv" + i).GetComponent<Image>().sprite = expStarSprite;
        }

        EmployeeTask task = ShopManager.Instance.GetTaskByEmployee(employee);

        GameObject employeeButton = transform.Find("EmployeeButton").gameObject;

        if (task != null)
        {
            employeeButton.transform.GetComponentInChildren<Text>().text = TextManager.StopTask();

            underTaskElements.transform.Find("CurrentTaskIcon").GetComponent<Image>().sprite = GetTaskIcon(employee.EmployeeType);

            Slider s = underTaskElements.transform.Find("CurrentTaskSlider").GetComponent<Slider>();

            // The slider shows lives already spent: a total of 10 with task.Life 4 gives a value
            // of 6 out of 10.
            var totalLifes = employee.GetTaskLife(ShopManager.Instance.GetInventoryItem(task.InventoryItemId).Item);

            s.maxValue = totalLifes;
            s.value = totalLifes - task.Life;
            s.transform.Find("FillMask/FillArea/Text").GetComponent<Text>().text = TextManager.ItemUnderTask(task);
        }
        else
        {
            employeeButton.transform.GetComponentInChildren<Text>().text = TextManager.FireEmployee();
            underTaskElements.SetActive(false);
        }

        // With no task, the fire button is disabled while the director's "StartDay" flag is false.
        // A stop-task button stays usable either way.
        if (!MainGameDirector.Instance.gameObject.GetComponent<Animator>().GetBool("StartDay")
            && task == null)
        {
            employeeButton.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Only the expert, restorer and forger types have task icons. Any other type logs an error and
    /// returns null, leaving the Image without a sprite.
    /// </summary>
    private Sprite GetTaskIcon(EmployeeType empType)
    {
        switch (empType)
        {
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

    public void EmployeeButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;

            EmployeeTask task = ShopManager.Instance.GetTaskByEmployee(employee);

            if (task == null)
            {
                GameObject window = Instantiate(EmployeeFireWindowPrefab);

                window.GetComponent<EmployeeFireWindowCanvas>().Initialize(employee);

                buttonPressed = false;
            }
            else
            {
                GameObject window = Instantiate(EmployeeStopTaskWindowPrefab);

                // Passes this row so the window can hide its task elements and relabel its button.
                window.GetComponent<EmployeeStopTaskWindowCanvas>().Initialize(task, gameObject);

                buttonPressed = false;
            }
        }
    }

    public void HelpButton()
    {
        GetComponentInChildren<HelpButton>().EmployeeRecordHelpButton(employee.EmployeeType);
    }

    public Employee Employee
    {
        get { return employee; }
        set { employee = value; }
    }
}
