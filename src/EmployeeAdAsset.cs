using UnityEngine;
using UnityEngine.UI;

public class EmployeeAdAsset : MonoBehaviour
{
    [SerializeField] private GameObject employeeHireWindowPrefab;

    private AudioSource sfx;

    private Employee employee;
    private GameObject xText;
    private GameObject adButtonObject;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
        adButtonObject = transform.Find("AdButton").gameObject;
        xText = transform.Find("XText").gameObject;
        xText.SetActive(false);
    }

    /// <summary>
    /// The ad's title is the role's name; the hire window reads it back from the Title text.
    /// </summary>
    public void Initialize(Employee employee)
    {
        this.employee = employee;
        transform.Find("Title").GetComponent<Text>().text = TextManager.ToUpperCaseFirstLetter(TextManager.GetEmployeeName(employee.EmployeeType));
    }

    /// <summary>
    /// Opens the hire window on this GameObject, so the window can read Employee and, once hired,
    /// toggle the button and XText.
    /// </summary>
    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            GameObject employeeHireWindow = Instantiate(employeeHireWindowPrefab);
            employeeHireWindow.GetComponent<EmployeeHireWindowCanvas>().Initialize(this.gameObject);

            buttonPressed = false;
        }
    }

    public Employee Employee { get => employee; set => employee = value; }
    public GameObject XText { get => xText; set => xText = value; }
    public GameObject AdButtonObject { get => adButtonObject; set => adButtonObject = value; }
}
