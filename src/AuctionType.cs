/// <summary>
/// Kinds of auction: buy items one by one, buy a whole storage unit, or sell one of the player's
/// items.
/// </summary>
public enum AuctionType
{
    TO_BUY,
    TO_BUY_STORAGE,
    TO_SELL
}
