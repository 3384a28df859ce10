using System;
using UnityEngine;
using Localization;

/// <summary>
/// One concrete item: a base item from the database, its quality, its dating, whether it is
/// authentic, and up to two special features (a context and a personality). The final rarity and
/// the final price are worked out from these (AssignFinalRarity, AssignFinalPrice) and stored, so
/// the save keeps them. The database rows are kept as copies, so a loaded game needs no database
/// to show them; a row that JsonUtility brings back without data (id 0) counts as absent.
/// </summary>
[Serializable]
public class Item
{
    /// <summary>
    /// Price change per quality step away from GOOD: TERRIBLE 0.4, BAD 0.7, GOOD 1, VERY_GOOD 1.3.
    /// </summary>
    private const float QUALITY_PRICE_STEP = 0.3f;
    private const float MINIMUM_QUALITY_PRICE_MULTIPLIER = 0.1f;
    /// <summary>
    /// Extra value of the oldest dating the base item allows: an item dated at the base item's
    /// YearMin is worth 50% more than one dated at its YearMax, with a straight line in between.
    /// </summary>
    private const float OLDEST_DATING_PRICE_BONUS = 0.5f;
    /// <summary>
    /// A counterfeit is worth 60% of the genuine piece.
    /// </summary>
    private const float COUNTERFEIT_PRICE_PERCENTAGE = 0.6f;

    private const string CONTEXT_DESCRIPTION_KEY_PREFIX = "itemContext";
    private const string PERSONALITY_DESCRIPTION_KEY_PREFIX = "itemPersonality";

    [SerializeField]    private BaseItem baseItem = null;
    [SerializeField]    private ItemContext context = null;
    [SerializeField]    private ItemPersonality personality = null;
    [SerializeField]    private Quality quality = Quality.GOOD;
    [SerializeField]    private int dating = 0;
    /// <summary>
    /// Items start authentic; the generator draws authenticity only for items that are not
    /// starting items.
    /// </summary>
    [SerializeField]    private bool authentic = true;
    [SerializeField]    private Rarity finalRarity = Rarity.COMMON;
    [SerializeField]    private int finalPrice = 0;
    /// <summary>
    /// Localized text, made on first use and saved with the game; ResetDescription empties it so
    /// it is made again, e.g. in another language.
    /// </summary>
    [SerializeField]    private string description = null;

    public BaseItem BaseItem { get => baseItem; set => baseItem = value; }
    public ItemContext Context { get => context; set => context = value; }
    public ItemPersonality Personality { get => personality; set => personality = value; }
    public Quality Quality { get => quality; set => quality = value; }
    public int Dating { get => dating; set => dating = value; }
    public bool Authentic { get => authentic; set => authentic = value; }
    public Rarity FinalRarity { get => finalRarity; set => finalRarity = value; }
    public int FinalPrice { get => finalPrice; set => finalPrice = value; }

    public bool HasContext
    {
        get { return context != null && context.Id > 0; }
    }

    public bool HasPersonality
    {
        get { return personality != null && personality.Id > 0; }
    }

    /// <summary>
    /// A hidden special feature (an expert's find or a forger's work) can only be added to an item
    /// without any special feature.
    /// </summary>
    public bool CanHaveHiddenTreasure
    {
        get { return !HasContext && !HasPersonality; }
    }

    /// <summary>
    /// The item's name, then its context and personality texts, then its dating in brackets, e.g.
    /// "tin soldier set, found at a flea market (1902)".
    /// </summary>
    public string Description
    {
        get
        {
            if (string.IsNullOrEmpty(description) && baseItem != null)
            {
                description = GenerateDescription();
            }
            return description;
        }
    }

    public void ResetDescription()
    {
        description = null;
    }

    /// <summary>
    /// The rarest of the base item and its special features.
    /// </summary>
    public void AssignFinalRarity()
    {
        if (baseItem == null)
        {
            Debug.LogError("AssignFinalRarity called on an item without a base item!");
            return;
        }

        Rarity rarity = baseItem.Rarity;
        if (HasContext && context.Rarity > rarity)
        {
            rarity = context.Rarity;
        }
        if (HasPersonality && personality.Rarity > rarity)
        {
            rarity = personality.Rarity;
        }
        finalRarity = rarity;
    }

    /// <summary>
    /// The base item's price times the quality, dating, special feature and authenticity
    /// multipliers, rounded down to the price increment. The special features' PriceModifier is a
    /// multiplier (1.5 adds half the value).
    /// For example, price 1000, VERY_GOOD (1.3), dated at the middle of its range (1.25) and with a
    /// context of modifier 2 gives 3250.
    /// </summary>
    public void AssignFinalPrice()
    {
        if (baseItem == null)
        {
            Debug.LogError("AssignFinalPrice called on an item without a base item!");
            return;
        }

        float price = baseItem.Price;

        price *= GetQualityPriceMultiplier();
        price *= GetDatingPriceMultiplier();

        if (HasContext)
        {
            price *= context.PriceModifier;
        }
        if (HasPersonality)
        {
            price *= personality.PriceModifier;
        }

        if (!authentic)
        {
            price *= COUNTERFEIT_PRICE_PERCENTAGE;
        }

        finalPrice = Utils.GetPriceRoundedByIncrement(Mathf.RoundToInt(price));
    }

    private float GetQualityPriceMultiplier()
    {
        float multiplier = 1f + QUALITY_PRICE_STEP * ((int)quality - (int)Quality.GOOD);
        return Mathf.Max(multiplier, MINIMUM_QUALITY_PRICE_MULTIPLIER);
    }

    /// <summary>
    /// An open-ended YearMax counts as the current year. A base item with a single year, or a
    /// dating outside its range, is clamped to the range.
    /// </summary>
    private float GetDatingPriceMultiplier()
    {
        int yearMin = baseItem.YearMin;
        int yearMax = Mathf.Min(baseItem.YearMax, DateTime.Now.Year);
        if (yearMax <= yearMin)
        {
            return 1f;
        }

        float ageShare = Mathf.Clamp((yearMax - dating) / (float)(yearMax - yearMin), 0f, 1f);
        return 1f + OLDEST_DATING_PRICE_BONUS * ageShare;
    }

    private string GenerateDescription()
    {
        string text = TextManager.LocalizedItemName(baseItem.Id);
        if (HasContext)
        {
            text = AppendText(text, LocalizationService.Instance.GetTextByKey(CONTEXT_DESCRIPTION_KEY_PREFIX + context.Id));
        }
        if (HasPersonality)
        {
            text = AppendText(text, LocalizationService.Instance.GetTextByKey(PERSONALITY_DESCRIPTION_KEY_PREFIX + personality.Id));
        }
        return text + " (" + dating + ")";
    }

    private static string AppendText(string text, string addition)
    {
        if (string.IsNullOrEmpty(addition))
        {
            return text;
        }
        return text + ", " + addition;
    }

    public override string ToString()
    {
        return string.Format("[Item: BaseItem={0}, Context={1}, Personality={2}, Quality={3}, Dating={4}, Authentic={5}, FinalRarity={6}, FinalPrice={7}]",
            baseItem != null ? baseItem.Id.ToString() : "null",
            HasContext ? context.Id.ToString() : "none",
            HasPersonality ? personality.Id.ToString() : "none",
            quality, dating, authentic, finalRarity, finalPrice);
    }
}
