/// <summary>
/// Holidays with their own decorations. The names are also sprite and scene object names
/// (HolidayContentManager, AssetBundleManager).
/// </summary>
public enum HolidayType
{
    XMAS,
    EASTER,
    SUMMER,
    HALLOWEEN
}
