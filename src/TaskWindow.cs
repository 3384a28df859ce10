/*
 * Offers one paid task on an inventory item to the employee that Utils.GetHighestLevelEmployee
 * picks from the taskable employees of the named type. Initialize picks that employee and prints
 * the window, and blocks the button when the cost exceeds cash. TaskButton charges the cost,
 * records an EmployeeTask and refreshes the notebook page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskWindow : MonoBehaviour
{
    private InventoryItem item;

    private int taskCost;

    private EmployeeType employeeType;

    private Employee employee;

    public void Initialize(InventoryItem invItem, int cost, string empType)
    {
        item = invItem;
        taskCost = cost;
        employeeType = EmployeeTypeMethods.getEmployeeType(empType);
        employee = Utils.GetHighestLevelEmployee(ShopManager.Instance.GetTaskableEmployeeList(employeeType));
        gameObject.GetComponent<GenericWindow>().PrintOnWindow(TextManager.JobRequested(),
                                                              TextManager.JobRequestedDescription(employee, invItem.Item, taskCost),
                                                              true,
                                                              false);

        // A cost equal to cash still allows the task; only a strictly greater cost blocks it.
        if (taskCost > GameManager.Instance.Game.Cash)
        {
            gameObject.transform.Find("GenericWindow").transform.GetComponentInChildren<Button>().interactable = false;
            gameObject.transform.Find("GenericWindow/TaskButton").transform.GetComponentInChildren<Text>().text = TextManager.NotEnoughMoney();
        }
        else
        {
            gameObject.transform.Find("GenericWindow/TaskButton").transform.GetComponentInChildren<Text>().text = TextManager.BeginTask();
        }
    }

    public void TaskButton()
    {
        GameManager.Instance.Game.Pay(taskCost);
        // The cost is added to what the item has already cost: for example, 120 paid plus a 30
        // task gives 150.
        item.Payed = item.Payed + taskCost;
        EmployeeTask eTask = new EmployeeTask();
        eTask.EmployeeId = employee.Id;
        eTask.InventoryItemId = item.Id;
        // The task's life comes from this employee and this item.
        eTask.Life = employee.GetTaskLife(item.Item);
        eTask.Cost = taskCost;
        GameManager.Instance.Game.Shop.EmployeeTasks.Add(eTask);
        TaccuinoWindowCanvas.Instance.PopulatePage();
        Destroy(gameObject);
    }
}
