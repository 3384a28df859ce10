/// <summary>
/// How a game was won: enough cash, enough days played, or the highest fame (level).
/// </summary>
public enum WinCondition
{
    CASH,
    DAYS,
    LEVEL
}
