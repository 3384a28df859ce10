/// <summary>
/// What a direct event, a free gift or an auction result does (DirectEvent.csv names it as text).
/// ERROR marks text that could not be parsed. The *_MOD effects stay active for the event's life
/// and change a value by a percentage.
/// </summary>
public enum EventEffect
{
    ERROR,
    WIN_CASH,
    LOSE_CASH,
    WIN_ITEM,
    WIN_RARE_ITEM,
    LOSE_ITEM,
    LOSE_ETERNITY_ITEM,
    WIN_EMP,
    LOSE_EMP,
    WIN_SKILL,
    LOSE_SKILL,
    CHANGE_REP,
    CHANGE_ITEM_QUALITY,
    CHANGE_ITEM_QUALITY_ALL,
    QUEUE_MOD,
    ITEM_PRICE_MOD,
    FALSE_MOD,
    SELL_FROM_AUCTION
}
