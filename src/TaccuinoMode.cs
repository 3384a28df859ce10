/// <summary>
/// The notebook's pages. TaccuinoWindowCanvas takes the page as (int)mode and numbers them 1 to 4
/// in this order.
/// </summary>
public enum TaccuinoMode
{
    EMPLOYEE = 1,
    INVENTORY = 2,
    PC = 3,
    WORLD = 4
}
