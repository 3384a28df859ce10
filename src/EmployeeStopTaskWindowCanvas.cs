/*
 * Confirmation window for stopping an employee's task. Initialize keeps the task and its row, then
 * prints a warning with sound through GenericWindow. OkButton removes the task from ShopManager
 * and turns the row back into a fire-employee row, while CancelButton only closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmployeeStopTaskWindowCanvas : MonoBehaviour
{
    private EmployeeTask task;
    private GameObject employeeRecord;

    public void Initialize(EmployeeTask empTask, GameObject empRecord)
    {
        task = empTask;
        employeeRecord = empRecord;

        Employee employee = ShopManager.Instance.GetEmployee(task.EmployeeId);

        gameObject.GetComponent<GenericWindow>().PrintOnWindow(TextManager.Warning(), TextManager.USureStopTask(employee), true, false);
    }

    public void OkButton()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);

        TaccuinoWindowCanvas.Instance.PlayStopTaskSound();

        ShopManager.Instance.RemoveTask(task);

        // Relies on the row having children named "TaskElements" and "EmployeeButton".
        employeeRecord.transform.Find("TaskElements").gameObject.SetActive(false);
        GameObject emplButton = employeeRecord.transform.Find("EmployeeButton").gameObject;
        emplButton.transform.GetComponentInChildren<Text>().text = TextManager.FireEmployee();

        // Same rule as in EmployeeRecord.Initialize: a fire button is disabled while "StartDay" is
        // false.
        if (!MainGameDirector.Instance.gameObject.GetComponent<Animator>().GetBool("StartDay"))
        {
            emplButton.GetComponent<Button>().interactable = false;
        }
    }

    public void CancelButton()
    {
        Destroy(gameObject);
    }
}
