/// <summary>
/// How a game was lost: out of cash, the shop closed down, taken by the mafia, or sent to prison.
/// </summary>
public enum LoseCondition
{
    CASH,
    SHOP_CLOSED,
    TAKEN_BY_MAFIA,
    PRISON
}
