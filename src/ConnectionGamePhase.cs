/// <summary>
/// Which ad was about to be shown when the connection problem window opened. Its name also goes
/// into the premium link (GetPaidVersionButton.GamePhase).
/// </summary>
public enum ConnectionGamePhase
{
    END_DAY_AD,
    RENT_SHOP_AD,
    REWARD_AD,
    AUCTION_BUY_AD
}
