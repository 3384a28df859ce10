/// <summary>
/// Where on screen a HolidayContentManager shows its holiday decoration; set on the scene object.
/// </summary>
public enum HolidayContentPosition
{
    MAIN_MENU,
    MAIN_GAME_TABLE,
    MAIN_GAME_BACKGROUND,
    MAIN_GAME_ITEM_DETAILS
}
