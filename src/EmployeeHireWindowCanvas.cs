/*
 * Runs the hiring window for an employee ad. Initialize copies the ad's title, description,
 * portrait, experience stars and cost into the window. When cash or a free slot is missing, it
 * disables the OK button and shows the reason. OkButton refuses a second employee of the same type
 * with an error window. Otherwise HireEmployee shows a congratulations window, hires through
 * ShopManager, closes and marks the ad as used. OK and Cancel share buttonPressed, so only one of
 * them acts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmployeeHireWindowCanvas : MonoBehaviour {

    /// <summary>
    /// This is set in Start, and the error path in OkButton relies on it.
    /// </summary>
    private AudioSource sfx;

    [SerializeField] private AudioClip errorSound;

    [SerializeField] private GameObject multipleEmpWindowPrefab;
    [SerializeField] private Sprite expStarSprite;

    private GameObject npcAd;
    private Employee employee;

    private bool buttonPressed;

    private void Start()
    {
        this.sfx = GetComponent<AudioSource>();
    }

    public void Initialize(GameObject NPCAd)
    {
        this.npcAd = NPCAd;

        Text windowTitle = transform.Find("GenericWindow/Title").GetComponent<Text>();
        Text windowDescription = transform.Find("GenericWindow/Description").GetComponent<Text>();
        Image windowImg = transform.Find("GenericWindow/Image").GetComponent<Image>();

        EmployeeAdAsset empAdAsset = NPCAd.GetComponent<EmployeeAdAsset>();
        Transform okButtonTransform = transform.Find("GenericWindow/OkButton");

        this.employee = empAdAsset.Employee;

        windowTitle.text = TextManager.ColoredText(TextManager.EMP_TEXT_COLOR, NPCAd.transform.Find("Title").GetComponent<Text>().text);
        windowDescription.text = TextManager.GenerateNPCAdDescription(employee);
        windowImg.sprite = EmployeeTypeMethods.GetEmployeePortrait(employee.EmployeeType, employee.Level, false);

        GameObject experienceTransform = transform.Find("GenericWindow/ExperienceValue").gameObject;
        // Stars are numbered from 1, so a level 3 employee fills Liv1 to Liv3. Children must exist
        // up to the highest level.
        for (int i = 1; i <= employee.Level; i++)
        {
            experienceTransform.transform.Find("Liv" + i).GetComponent<Image>().sprite = this.expStarSprite;
        }

        transform.Find("GenericWindow/StartingCostValue").GetComponent<Text>().text = Utils.GetLocalizedStringForMoney(employee.Cost);
        transform.Find("GenericWindow/CostValue").GetComponent<Text>().text = Utils.GetLocalizedStringForMoney(employee.Cost);

        _ = employee.PremiumOnly;
        transform.Find("GenericWindow/BuyFullButton").gameObject.SetActive(false);
        transform.Find("GenericWindow/PremiumOnlyText").gameObject.SetActive(false);

        // Cash is checked before slots, so an employee the player can't afford shows the money
        // message even when no slot is free.
        if (GameManager.Instance.Game.Cash < empAdAsset.Employee.Cost)
        {
            okButtonTransform.GetComponent<Button>().interactable = false;
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.NotEnoughMoney();
        }
        else if (!ShopManager.Instance.HasAvailableEmployeeSlot())
        {
            okButtonTransform.GetComponent<Button>().interactable = false;
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.NotEnoughWorkingLocations();
        }
        else
        {
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.HireEmployee();
        }
    }

    public void OkButton()
    {
        // This check runs before the buttonPressed guard, so every press can open the error
        // window; only the hire itself is guarded.
        if (!ShopManager.Instance.EmployeePositionIsFree(employee.EmployeeType))
        {
            this.sfx.clip = this.errorSound;
            Utils.PlayEffectAudioSource(this.sfx);
            var multipleEmpWindow = GameObject.Instantiate(this.multipleEmpWindowPrefab);
            multipleEmpWindow.GetComponent<MultipleEmployeeNotAllowedWindowCanvas>().Initialize(this.employee.EmployeeType);

            return;
        }

        if (!buttonPressed)
        {
            buttonPressed = true;
            HireEmployee();
        }
    }

    /// <summary>
    /// Shows the confirmation, hires, and then destroys this window (deferred to the end of the
    /// frame). Finally it marks the ad stored by Initialize with its X and hides its button.
    /// </summary>
    public void HireEmployee()
    {
        GameObject window = GameObject.Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        window.GetComponent<GenericWindow>().PrintOnWindow(TextManager.CongratsTitle(), TextManager.NewEmployee(employee), false, false);

        ShopManager.Instance.Hire(employee, false);

        GameObject.Destroy(this.gameObject);
        EmployeeAdAsset empAdAsset = npcAd.GetComponent<EmployeeAdAsset>();
        empAdAsset.XText.SetActive(true);
        empAdAsset.AdButtonObject.SetActive(false);
    }

    public void CancelButton()
    {
        // Cancel shares buttonPressed with OkButton, so once a hire has started, cancel does
        // nothing.
        if (!buttonPressed)
        {
            buttonPressed = true;
            GameObject.Destroy(this.gameObject);
        }
    }
}
