using System;
using UnityEngine;

/// <summary>
/// The state of one haggle with a customer; TradeService makes the moves. Offer is the customer's
/// current price and PcOffer the player's last counter offer, -1 while not made yet; OfferCount is
/// the number of counter offers the player has made. The outcome flags: Deal (the item changes
/// hands at Offer), NoDeal (the customer leaves; with IdentifiedAsFake when a buyer found out the
/// item is a fake), LastCall (the customer's final offer: no further counter offer is taken) and
/// WtfAreUKiddingMe (the player's last offer was past the customer's limit).
/// </summary>
[Serializable]
public class Trade
{
    [SerializeField]    private int offer = -1;
    [SerializeField]    private int pcOffer = -1;
    [SerializeField]    private int offerCount = 0;
    [SerializeField]    private bool deal = false;
    [SerializeField]    private bool noDeal = false;
    [SerializeField]    private bool lastCall = false;
    [SerializeField]    private bool wtfAreUKiddingMe = false;
    [SerializeField]    private bool identifiedAsFake = false;

    public int Offer { get => offer; set => offer = value; }
    public int PcOffer { get => pcOffer; set => pcOffer = value; }
    public int OfferCount { get => offerCount; set => offerCount = value; }
    public bool Deal { get => deal; set => deal = value; }
    public bool NoDeal { get => noDeal; set => noDeal = value; }
    public bool LastCall { get => lastCall; set => lastCall = value; }
    public bool WtfAreUKiddingMe { get => wtfAreUKiddingMe; set => wtfAreUKiddingMe = value; }
    public bool IdentifiedAsFake { get => identifiedAsFake; set => identifiedAsFake = value; }
}
