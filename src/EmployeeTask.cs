using System;
using UnityEngine;

/// <summary>
/// A job an active employee is doing on an inventory item. Both are referred to by id, so the task
/// survives a save. Life is the number of days left: it drops by one at each new day and the task
/// is resolved once it reaches 0. Cost is what the player paid to start it, plus what resolving it
/// charged; Treasure records that the expert found a hidden special feature.
/// </summary>
[Serializable]
public class EmployeeTask
{
    [SerializeField]    private string employeeId = null;
    [SerializeField]    private string inventoryItemId = null;
    [SerializeField]    private int life = 0;
    [SerializeField]    private int cost = 0;
    [SerializeField]    private bool treasure = false;

    public string EmployeeId { get => employeeId; set => employeeId = value; }
    public string InventoryItemId { get => inventoryItemId; set => inventoryItemId = value; }
    public int Life { get => life; set => life = value; }
    public int Cost { get => cost; set => cost = value; }
    public bool Treasure { get => treasure; set => treasure = value; }

    public override string ToString()
    {
        return string.Format("[EmployeeTask: EmployeeId={0}, InventoryItemId={1}, Life={2}, Cost={3}, Treasure={4}]",
            employeeId, inventoryItemId, life, cost, treasure);
    }
}
