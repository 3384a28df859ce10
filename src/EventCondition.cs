/// <summary>
/// What a direct event needs from the game before it can be drawn (DirectEvent.csv names it as
/// text). NONE means no requirement.
/// </summary>
public enum EventCondition
{
    NONE,
    RARE_ITEM,
    ITEM,
    INV_FREE,
    CASH,
    EMP,
    EMP_FREE,
    NOT_NOVICE,
    REP_RESPECTABLE,
    REP_RESPECTABLE_EMP,
    REP_RESPECTABLE_ITEM,
    REP_DISHONEST,
    REP_CRIMINAL,
    SKILL_AVAILABLE_1,
    ITEM_RUINABLE,
    ITEM_RESTORABLE,
    REP_NOT_AT_MIN,
    REP_NOT_AT_MAX
}
