/// <summary>
/// District of a shop; BaseShop.csv names it as text.
/// </summary>
public enum Position
{
    SUBURB,
    COMMERCIAL_DISTRICT,
    DOWNTOWN,
    MAIN_STREET
}
