/*
 * Asks the player to confirm firing an employee. OK plays the fire sound, fires the employee
 * through ShopManager and reinitializes TaccuinoWindowCanvas; cancel just closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmployeeFireWindowCanvas : MonoBehaviour {

    private Employee employee;

    public void Initialize(Employee emp)
    {
        this.employee = emp;

        this.gameObject.GetComponent<GenericWindow>().PrintOnWindow(TextManager.Warning(), TextManager.USureFireEmp(employee), true, false);
    }

    public void OkButton()
    {
        GameObject.Destroy(this.gameObject);
        FindObjectOfType<StartDayCanvass>().PlayFireSound();
        ShopManager.Instance.Fire(employee);
        // Reinitializes TaccuinoWindowCanvas in EMPLOYEE mode once ShopManager has applied the
        // firing.
        FindObjectOfType<TaccuinoWindowCanvas>().Initialize((int)TaccuinoMode.EMPLOYEE, false);
    }

    public void CancelButton()
    {
        GameObject.Destroy(this.gameObject);
    }
}
