using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's shop as saved in the Game: the rented base shop (a copy of its database row), the
/// inventory, the employees (active ones take tasks, passive ones give skill bonuses) and the
/// running employee tasks.
/// </summary>
[Serializable]
public class Shop
{
    [SerializeField]    private BaseShop baseShop = null;
    [SerializeField]    private List<InventoryItem> inventoryList = new List<InventoryItem>();
    [SerializeField]    private List<Employee> activeEmployees = new List<Employee>();
    [SerializeField]    private List<Employee> passiveEmployees = new List<Employee>();
    [SerializeField]    private List<EmployeeTask> employeeTasks = new List<EmployeeTask>();

    public BaseShop BaseShop { get => baseShop; set => baseShop = value; }
    public List<InventoryItem> InventoryList { get => inventoryList; set => inventoryList = value; }
    public List<Employee> ActiveEmployees { get => activeEmployees; }
    public List<Employee> PassiveEmployees { get => passiveEmployees; }
    public List<EmployeeTask> EmployeeTasks { get => employeeTasks; }

    /// <summary>
    /// The bonus the passive employees give to a player skill: each one whose type goes with the
    /// skill adds its level.
    /// </summary>
    public int ReturnNPCPassiveBonus(PCSkill pcSkill)
    {
        int bonus = 0;
        foreach (Employee employee in passiveEmployees)
        {
            if (!employee.EmployeeType.IsEmployeeActive() && employee.EmployeeType.GetRelativePCSkill() == pcSkill)
            {
                bonus += employee.Level;
            }
        }
        return bonus;
    }

    /// <summary>
    /// What the shop costs each week: the base shop's rent plus every employee's cost.
    /// </summary>
    public int WeeklyCosts()
    {
        int weeklyCosts = baseShop != null ? baseShop.WeeklyPrice : 0;
        foreach (Employee employee in activeEmployees)
        {
            weeklyCosts += employee.Cost;
        }
        foreach (Employee employee in passiveEmployees)
        {
            weeklyCosts += employee.Cost;
        }
        return weeklyCosts;
    }

    public override string ToString()
    {
        return string.Format("[Shop: BaseShop={0}, Items={1}, ActiveEmployees={2}, PassiveEmployees={3}, Tasks={4}]",
            baseShop != null ? baseShop.Id.ToString() : "null", inventoryList.Count, activeEmployees.Count,
            passiveEmployees.Count, employeeTasks.Count);
    }
}
