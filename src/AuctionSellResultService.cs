/*
 * Settles the player's sell auction on its result day. IsTimeForAuctionSellResult tells the caller
 * whether week day 6 has come with an item on auction, and GenerateAuctionSellResultEvent should
 * be called only after that check, since it reads CurrentAuctionSell without null checks. An
 * authentic item is sold and a fake one costs reputation; then the auction is cleared and the
 * window text is returned.
 */
using UnityEngine;

public class AuctionSellResultService
{
    /// <summary>
    /// Reputation change applied when the item on auction is not authentic.
    /// </summary>
    private const int FAKE_ITEM_REPUTATION_CHANGE = -15;

    public static bool IsTimeForAuctionSellResult()
    {
        // On top of the null checks, the auctioned item needs a base item id above 0.
        return (Utils.GetDayOfWeekNumber(GameManager.Instance.Game.Day) == ArticleGeneratorService.AUCTION_SELL_RESULT_DAY
            && GameManager.Instance.Game.CurrentAuctionSell != null
            && GameManager.Instance.Game.CurrentAuctionSell.ItemOnAuction != null
            && GameManager.Instance.Game.CurrentAuctionSell.ItemOnAuction.Item.BaseItem.Id > 0);
    }

    public static StartDayWindowData GenerateAuctionSellResultEvent()
    {
        EventEffect resultEffect;
        int effectValue = 0;
        WindowAudioType audioType;
        if (GameManager.Instance.Game.CurrentAuctionSell.ItemOnAuction.Item.Authentic)
        {
            resultEffect = EventEffect.SELL_FROM_AUCTION;
            audioType = WindowAudioType.POSITIVE_EVENT;
        }
        else
        {
            resultEffect = EventEffect.CHANGE_REP;
            effectValue = FAKE_ITEM_REPUTATION_CHANGE;
            audioType = WindowAudioType.NEGATIVE_EVENT;
        }
        // Applied before CurrentAuctionSell is cleared, because SELL_FROM_AUCTION reads the item
        // and its selling price from it.
        DirectEventService.ResolveEventEffect(resultEffect, effectValue);

        string title = TextManager.AuctionSellResultTitle();
        string description = TextManager.AuctionSellResultDescription(GameManager.Instance.Game.CurrentAuctionSell);
        StartDayWindowData auctionStartDayWindow = new StartDayWindowData(
            title,
            description,
            audioType);
        // Cleared only after the description has been built from it; clearing it stops the result
        // from firing again on a later week day 6.
        GameManager.Instance.Game.CurrentAuctionSell = null;
        return auctionStartDayWindow;
    }
}
