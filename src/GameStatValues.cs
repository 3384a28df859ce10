using System;
using UnityEngine;

/// <summary>
/// One statistic kept over three spans: today, this week and the whole game. Every change applies
/// to all three; GameStats resets the daily total each day and the weekly one on the first day of
/// each week, while the game total is never reset.
/// </summary>
[Serializable]
public class GameStatValues
{
    [SerializeField]    private int dailyTotal = 0;
    [SerializeField]    private int weeklyTotal = 0;
    [SerializeField]    private int gameTotal = 0;

    public int DailyTotal { get => dailyTotal; }
    public int WeeklyTotal { get => weeklyTotal; }
    public int GameTotal { get => gameTotal; }

    /// <summary>
    /// Adds value to the three totals; a negative value lowers them (the balance stat).
    /// </summary>
    public void Increase(int value)
    {
        dailyTotal += value;
        weeklyTotal += value;
        gameTotal += value;
    }

    /// <summary>
    /// For the stats that keep a maximum (such as the highest price of the day, week and game):
    /// each total becomes value when value is higher. For example, a weekly maximum of 500 and a
    /// value of 800 give 800, while a value of 300 leaves 500.
    /// </summary>
    public void CheckAndIncrementMaximumValue(int value)
    {
        dailyTotal = Mathf.Max(dailyTotal, value);
        weeklyTotal = Mathf.Max(weeklyTotal, value);
        gameTotal = Mathf.Max(gameTotal, value);
    }

    public void ResetDaily()
    {
        dailyTotal = 0;
    }

    public void ResetWeekly()
    {
        weeklyTotal = 0;
    }

    public override string ToString()
    {
        return string.Format("[GameStatValues: DailyTotal={0}, WeeklyTotal={1}, GameTotal={2}]", dailyTotal, weeklyTotal, gameTotal);
    }
}
