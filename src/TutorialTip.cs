/// <summary>
/// The tutorial windows; OptionsService keeps, for each, whether the player hid it.
/// </summary>
public enum TutorialTip
{
    START_DAY,
    MAIN_GAME,
    INVENTORY,
    PG_DETAILS,
    END_DAY,
    SELL_FAKE,
    LETS_DEAL,
    EMPLOYEES,
    EVENTS,
    RECURRENT,
    INFINITE_MODE,
    LOCK_ITEM
}
