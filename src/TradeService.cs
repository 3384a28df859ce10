using System;
using UnityEngine;

/// <summary>
/// Data class which incapsulates a new Deal.
/// This class both keeps local state and evaluates updates
/// </summary>
public class TradeService {

    #region static values

    private static float BASE_DISCOUNT_PERCENTAGE = .20f;
    private static float ASK_OFFER_PROBABILITY = .5f;
    private static float ASK_OFFER_IMPATIENT_PROBABILITY_MODIFIER = .2f;
    private static float ASK_OFFER_NO_ESTIMATE_MODIFIER = .2f;

    private static float LAST_CALL_INCREMENTAL_PROBABILITY = .3f;
    private static float LAST_CALL_IMPATIENT_PROBABILITY = .2f;
    private static int LAST_CALL_PATIENT_TURNS = 1;

    private static float NO_DEAL_FUCK_OFF_PROBABILITY = .1f;

    private static float BAD_COUNTER_OFFER_GREED_MODIFIER = -.01f;
    private static float BAD_COUNTER_OFFER_DISCOUNT_PERCENTAGE = .05f;

    private static float COUNTER_OFFER_GREED_MODIFIER = -.1f;
    private static float COUNTER_OFFER_BASE_MODIFIER = .6f;
    
    private static float IDENTIFY_FAKE_NPC_PROBABILITY = .8f;
    private static float IDENTIFY_FAKE_NPC_COMPETENCE_MODIFIER = .1f;
    private static float IDENTIFY_FAKE_EXPERT_SELLING_HINT_MODIFIER = .1f;
    private static float IDENTIFY_FAKE_DISCOUNT = .6f;

    #endregion

    /// <summary>
    /// Role, prices and traits of the counterpart. Exactly one of buyer or seller must be set, or
    /// the constructor throws.
    /// </summary>
    private NPC npc;

    private Trade trade;

    /// <summary>
    /// Price-variation limit: a 0.20 base plus the player's modifier.
    /// </summary>
    private float maximumPercentage;
    /// <summary>
    /// The worst player price the NPC will tolerate. For a seller with a FinalPrice of 1000 and
    /// 0.20, this is 800. For a buyer, it is 1200.
    /// </summary>
    private int thresholdPrice;

    public TradeService(NPC npc, int estimatedPcPrice) {
        this.npc = npc;
        if (!this.npc.isBuyer && !this.npc.isSeller) {
            string message = "NPC is neither seller nor buyer";
            Debug.Log(message);
            throw new UnityException(message);
        }

        if (this.npc.isBuyer && this.npc.isSeller) {
            string message = "NPC is both seller and buyer";
            Debug.Log(message);
            throw new UnityException(message);
        }

        trade = new Trade();

        maximumPercentage = calculateMaximumPriceVariationPercentage();
        thresholdPrice = calculateThresholdPrice();

        // Se il giocatore ha una stima sul prezzo
        bool hasEstimation = estimatedPcPrice > 0;
        // Base chance 0.5, plus 0.2 if impatient and 0.2 without a player estimate, so up to 0.9
        // that the NPC opens with its own price.
        if (checkIfNPCStartsWithOffer(this.npc.Impatient, hasEstimation)) {
            trade.Offer = Utils.GetPriceRoundedByIncrement(this.npc.FinalPrice, 0, true); 
            return;
        }

        // -1 marks that no NPC offer exists yet. counterOffer replaces it with FinalPrice on the
        // first turn.
        trade.Offer = -1;
    }

    /// <summary>
    /// One negotiation turn. The order matters: fake check, acceptance, last call, walk-away, then
    /// the NPC's new offer. Once NoDeal or LastCall is set, later calls are ignored.
    /// </summary>
    public void counterOffer(int counterOffer) {
        if (trade.NoDeal || trade.LastCall) {
            Debug.Log("Trade is not updatable");
            return;
        }

        trade.PcOffer = counterOffer;
        trade.OfferCount++;

        // Se l'npc non ha un'offerta decide di farla in base alla counter offer dell'utente
        if (trade.Offer == -1)
            trade.Offer = Npc.FinalPrice;

        // Only buyers check authenticity. A detected fake ends the trade before any price is
        // evaluated.
        if (npc.Type == NPCType.BUYER && !npc.Item.Authentic && IdentifiedAsFake()) {
            trade.NoDeal = true;
            trade.IdentifiedAsFake = true;
            return;
        }

        // On acceptance, the recorded offer becomes the player's price.
        if (evaluateCounterOffer()) {
            trade.Deal = true;
            trade.Offer = counterOffer;
            return;
        }

        trade.LastCall = checkLastCall();
        if (checkNoDeal()) {
            trade.NoDeal = true;
            return;
        }

        trade.WtfAreUKiddingMe = checkIfPcOfferIsWorseThanThresholdPrice();

        // L'npc fa la sua offerta
        trade.Offer = calculateNewOffer();

        // Check if NPC made a definitive offer
        if (trade.Offer == counterOffer) {
            trade.Deal = true;
            return;
        }
    }

    private bool checkIfNPCStartsWithOffer(bool npcIsImpatient, bool priceEstimated) {
        float askCounterOfferProbability = ASK_OFFER_PROBABILITY;
        if (npcIsImpatient) {
            askCounterOfferProbability += ASK_OFFER_IMPATIENT_PROBABILITY_MODIFIER;
        }

        if (!priceEstimated) {
            askCounterOfferProbability += ASK_OFFER_NO_ESTIMATE_MODIFIER;
        }

        return Utils.probabilityCheck(askCounterOfferProbability);
    }

    private string getSpeechForFirstOffer() {
        return TextManager.MyFirstPriceIs(trade.Offer);
    }

    private string getSpeechForOfferRequest() {
        return TextManager.WhatsYourPrice();
    }

    public string getSpeechForAcceptedOffer(bool fakeAware) {
        return TextManager.AcceptedOffer(npc, trade.Offer, fakeAware , npc.Type == NPCType.BUYER);
    }

    /// <summary>
    /// Accepts outright when the player matches FinalPrice or the NPC's last offer. Otherwise it
    /// accepts with a probability on a linear scale between threshold and FinalPrice. For example,
    /// a seller with a threshold of 800, a FinalPrice of 1000 and a player offer of 900 gives 0.5.
    /// Offers beyond the threshold give a negative probability.
    /// </summary>
    private bool evaluateCounterOffer() {
        // Se l'npc è un seller ed offre order o piu dell'effettivo prezzo del prodotto esso accetta
        if (npc.isSeller && trade.PcOffer >= Npc.FinalPrice)
            return true;

        // Se l'npc è un buyer ed offre order o meno dell'effettivo prezzo del prodotto esso accetta
        if (npc.isBuyer && trade.PcOffer <= Npc.FinalPrice)
            return true;

        // Se il npc è un seller ed offre order o piu rispetto alla sua ultima offerta esso accetta
        if (npc.isSeller && trade.PcOffer >= trade.Offer)
            return true;

        // Similmente se esso è un buyer
        if (npc.isBuyer && trade.PcOffer <= trade.Offer)
            return true;

        // Check probabilistico di un'accettazione "coatta" della counter offer basta sulla propria
        // intenzione a voler comprare o vendere piu o meno sul proprio prezzo finale
        return Utils.probabilityCheck((1f * (trade.PcOffer - thresholdPrice)) / (npc.FinalPrice - thresholdPrice));
    }

    private float calculateMaximumPriceVariationPercentage() {
        return BASE_DISCOUNT_PERCENTAGE + PCManager.Instance.GetPriceVariationPercentageModifier();
    }

    private int calculateThresholdPrice() {
        int thresholdPrice = 0;
        if (npc.isSeller) {
            thresholdPrice = Mathf.RoundToInt(npc.FinalPrice * (1f - maximumPercentage));
        } else {
            thresholdPrice = Mathf.RoundToInt(npc.FinalPrice * (1f + maximumPercentage));
        }

        return thresholdPrice;
    }

    private int calculateDeltaOffer() {
        // Invertiti in modo da avere un assoluto
        if (npc.isSeller) {
            return trade.Offer - trade.PcOffer;
        } else {
            return trade.PcOffer - trade.Offer;
        }
    }

    private bool checkLastCall() {
        bool npcIsImpatient = npc.Impatient;
        // OfferCount is already incremented for this turn, so the first counter-offer counts as 1.
        int turns = trade.OfferCount;

        // NPC patient needs a minimum amount of counter offers before last call
        if (!npcIsImpatient && turns <= LAST_CALL_PATIENT_TURNS)
            return false;

        // La chiamata last call decade al nuemro di turni effettuati nella offerta piu un ulteriore
        // probabilità incrementale data dalla ripetizione della chiamata lastCall che non è ancora andata a buon fine
        return Utils.probabilityCheck((npcIsImpatient ? LAST_CALL_IMPATIENT_PROBABILITY : 0) +
                                      turns * (LAST_CALL_INCREMENTAL_PROBABILITY -
                                               PCManager.Instance.GetLastCallProbabilityModifier()));
    }

    /// <summary>
    /// Walking away is possible only on a last-call turn: a flat 0.1 chance, otherwise only if the
    /// player's offer is past the threshold.
    /// </summary>
    private bool checkNoDeal() {
        if (!trade.LastCall)
            return false;

        // Check probability for the npc to just fuck off without giving a reason
        if (Utils.probabilityCheck(NO_DEAL_FUCK_OFF_PROBABILITY))
            return true;

        // Check if npc is unsatisfied by player's counteroffer
        return checkIfPcOfferIsWorseThanThresholdPrice();
    }

    private bool checkIfPcOfferIsWorseThanThresholdPrice() {
        // Sia per il buyer/seller se l'offerta è peggiore della soglia di accettazione,
        // dove l'offerta è meno favorevole se inferiore per il seller e superiore per il buyer
        return npc.isSeller ? trade.PcOffer < thresholdPrice : trade.PcOffer > thresholdPrice;
    }

    /// <summary>
    /// Two paths. After an insulting offer, the NPC moves its own price by (0.05 - 0.01*Greed).
    /// Otherwise it concedes part of the gap. Either way, it never moves away from the player.
    /// </summary>
    private int calculateNewOffer() {
        if (trade.WtfAreUKiddingMe) {
            // Check if NPC is greedy and wants much more profit
            float greedModifier = npc.Greed * BAD_COUNTER_OFFER_GREED_MODIFIER;
            float discountPercentage = BAD_COUNTER_OFFER_DISCOUNT_PERCENTAGE + greedModifier;

            int opposite = 0;
            if (npc.isSeller) {
                opposite = -1;
            } else {
                opposite = 1;
            }

            // Seller lowers, buyer raises. For example, an offer of 1000 with Greed 0 gives 950
            // for a seller. High greed makes the percentage negative, and the clamp below then
            // holds the offer unchanged.
            var discountedOffer = Mathf.RoundToInt(trade.Offer *  (1f + opposite * discountPercentage));

            // Keep offer unchanged anyway if the new offer is in the opposite direction
            if ((npc.isSeller && discountedOffer > trade.Offer) || (npc.isBuyer && discountedOffer < trade.Offer))
                discountedOffer = trade.Offer;

            return Utils.GetPriceRoundedByIncrement(discountedOffer, 0, true);
        } else {
            // A value from 0.00 to 0.15, because the int overload of Range excludes the upper
            // bound.
            float randomness = 0.01f * UnityEngine.Random.Range(0, 16);
            float pcOfferModifier = PCManager.Instance.GetCounterOfferModifier();
            float greedModifier = npc.Greed * COUNTER_OFFER_GREED_MODIFIER;

            // Multiply delta by 50% as base offer
            int counterOffer = Mathf.RoundToInt(
                Mathf.RoundToInt(calculateDeltaOffer() * .5f) 
                * (COUNTER_OFFER_BASE_MODIFIER
                   - randomness
                   + pcOfferModifier
                   + greedModifier)
                   );

            // Segno invertito per il seller
            if (npc.isSeller) {
                counterOffer = -1 * counterOffer;
            }

            // Se è un sellere e il counteroffer non è negativo allora lo riporta a 0
            if (npc.isSeller && counterOffer > 0) {
                counterOffer = 0;
            }

            // Se è un buyer e il counteroffer non è positivo allora lo riporta a 0
            if (npc.isBuyer && counterOffer < 0) {
                counterOffer = 0;
            }

            int updatedOffer = trade.Offer + counterOffer;

            // Keep offer unchanged if the updated offer goes in the opposite direction
            if ((npc.isSeller && updatedOffer > trade.Offer) || (npc.isBuyer && updatedOffer < trade.Offer)) {
                updatedOffer = trade.Offer;
            }

            return Utils.GetPriceRoundedByIncrement(updatedOffer, 0, true);
        }
    }

    /// <summary>
    /// Chance is 0.8 plus 0.1*Competence, minus the player modifier, minus 0.1 if an expert
    /// estimated the item. Values of 1 or more mean certain detection.
    /// </summary>
    private bool IdentifiedAsFake() {
        // 80% + 10 % per competenza del user
        float discoverProbability = IDENTIFY_FAKE_NPC_PROBABILITY 
                                    + npc.Competence * IDENTIFY_FAKE_NPC_COMPETENCE_MODIFIER;
        bool estimatedByExpert = npc.isBuyer && ShopManager.Instance.GetInventoryItem(npc.InventoryId).EstimatedByExpert;

        return Utils.probabilityCheck(discoverProbability - PCManager.Instance.GetFakeDiscoveryProbabilityModifier()
                                      - (estimatedByExpert ? IDENTIFY_FAKE_EXPERT_SELLING_HINT_MODIFIER : 0));
    }

    /// <summary>
    /// A fake is valued at 60% of the original. For example, 1000 gives 600 before rounding by
    /// increment.
    /// </summary>
    public static int GetFakeDiscountedPrice(int originalPrice) {
        return Utils.GetPriceRoundedByIncrement(Mathf.RoundToInt(originalPrice * IDENTIFY_FAKE_DISCOUNT), 0, true);
    }
    
    public Trade Trade => trade;
    
    public NPC Npc => npc;
}
