/// <summary>
/// A page of the auction monitor where items are bought; the monitor's popups are told which page
/// asked for them.
/// </summary>
public interface IAuctionBuyPageManager
{
}
