using UnityEngine;

/// <summary>
/// Rules on the player character's skills. The skills themselves live on the PC of the current
/// Game (GameManager.Instance.Game.Pc); this class changes them, prices each step, and turns them
/// into the estimates and modifiers the trade, queue and event services use. It keeps no state,
/// so it is a plain singleton made on first use, also outside the main scene.
/// </summary>
public class PCManager
{
    private static PCManager instance;

    /// <summary>
    /// Points the player spreads over the four skills when creating the character, at most
    /// MAXIMUM_STARTING_POINTS_IN_SKILL in one skill.
    /// </summary>
    public static int AVAILABLE_STARTING_POINTS = 10;
    public static int MAXIMUM_STARTING_POINTS_IN_SKILL = 5;

    /// <summary>
    /// Share of the shop's queue size added per luck point: 10 luck adds 0.2 to the base 0.6.
    /// </summary>
    public static float CUSTOMER_BONUS_LUCK_MODIFIER = 0.02f;

    /// <summary>
    /// Price of the first skill step (from 0 to 1); each further step doubles it, so the step from
    /// 5 to 6 costs 32000.
    /// </summary>
    private const int SKILL_INCREMENT_BASE_PRICE = 1000;

    /// <summary>
    /// Charisma: per point, the extra room the NPC gives on its price (added to the 0.20 base),
    /// the extra share of the gap the NPC concedes on a counter offer (added to the 0.6 base), and
    /// the cut in the per-turn last-call chance (taken from 0.3).
    /// </summary>
    private const float PRICE_VARIATION_CHARISMA_MODIFIER = 0.01f;
    private const float COUNTER_OFFER_CHARISMA_MODIFIER = 0.02f;
    private const float LAST_CALL_CHARISMA_MODIFIER = 0.02f;
    /// <summary>
    /// The per-turn last-call chance never drops below 0.05, whatever the charisma.
    /// </summary>
    private const float MAXIMUM_LAST_CALL_MODIFIER = 0.25f;

    /// <summary>
    /// Insight: per point, the cut in a buyer's chance to spot a fake the player sells.
    /// </summary>
    private const float FAKE_DISCOVERY_INSIGHT_MODIFIER = 0.03f;

    /// <summary>
    /// Luck: a direct event is positive with 0.5 plus 0.03 per point, at most 0.9.
    /// </summary>
    private const float BASE_POSITIVE_DIRECT_EVENT_PROBABILITY = 0.5f;
    private const float POSITIVE_DIRECT_EVENT_LUCK_MODIFIER = 0.03f;
    private const float MAXIMUM_POSITIVE_DIRECT_EVENT_PROBABILITY = 0.9f;

    /// <summary>
    /// Competence: the estimate falls within the item's price plus or minus a deviation of 0.3
    /// less 0.03 per point, never under 0.02. For example, competence 5 gives 850..1150 for an
    /// item worth 1000.
    /// </summary>
    private const float ESTIMATE_BASE_DEVIATION = 0.3f;
    private const float ESTIMATE_COMPETENCE_DEVIATION_STEP = 0.03f;
    private const float ESTIMATE_MINIMUM_DEVIATION = 0.02f;
    private const float EXPERT_ESTIMATE_DEVIATION = 0.02f;

    public static PCManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PCManager();
            }
            return instance;
        }
    }

    private PC Pc
    {
        get { return GameManager.Instance.Game.Pc; }
    }

    public void SetNickName(string nickname)
    {
        Pc.Nickname = nickname;
    }

    /// <summary>
    /// The value is kept within the PC's skill range.
    /// </summary>
    public void SetSkill(PCSkill pcSkill, int value)
    {
        Pc.SetPCSkillValue(pcSkill, Mathf.Clamp(value, PC.MINIMUM_SKILL_VALUE, PC.MAXIMUM_SKILL_VALUE));
    }

    /// <summary>
    /// Raises the skill by one; true when that raises the player's level. The caller pays the
    /// price first.
    /// </summary>
    public bool IncrementSkillByOne(PCSkill pcSkill)
    {
        Game game = GameManager.Instance.Game;
        PCLevel previousLevel = game.Level;

        SetSkill(pcSkill, Pc.GetPCSkillValue(pcSkill) + 1);

        PCLevel currentLevel = game.Level;
        if (currentLevel > previousLevel)
        {
            AnalyticsService.LevelUp(game.Day, currentLevel);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Price of the step from currentSkillValue to the next value, or -1 when the skill is at its
    /// maximum.
    /// </summary>
    public int GetSkillIncrementPrice(int currentSkillValue)
    {
        if (currentSkillValue >= PC.MAXIMUM_SKILL_VALUE)
        {
            return -1;
        }
        return SKILL_INCREMENT_BASE_PRICE * (1 << Mathf.Max(currentSkillValue, 0));
    }

    /// <summary>
    /// The skill as it works in play: the PC's own value plus the bonus of the shop's passive
    /// employees for that skill.
    /// </summary>
    public int GetCurrentSkill(PCSkill pcSkill)
    {
        return Pc.GetPCSkillValue(pcSkill) + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(pcSkill);
    }

    #region Trade modifiers

    /// <summary>
    /// Added to the base 0.20 price-variation limit of a trade.
    /// </summary>
    public float GetPriceVariationPercentageModifier()
    {
        return GetCurrentSkill(PCSkill.CHARISMA) * PRICE_VARIATION_CHARISMA_MODIFIER;
    }

    /// <summary>
    /// Added to the 0.6 share of the gap an NPC concedes with its new offer.
    /// </summary>
    public float GetCounterOfferModifier()
    {
        return GetCurrentSkill(PCSkill.CHARISMA) * COUNTER_OFFER_CHARISMA_MODIFIER;
    }

    /// <summary>
    /// Taken from the 0.3 per-turn chance that the NPC makes its last call.
    /// </summary>
    public float GetLastCallProbabilityModifier()
    {
        return Mathf.Min(GetCurrentSkill(PCSkill.CHARISMA) * LAST_CALL_CHARISMA_MODIFIER, MAXIMUM_LAST_CALL_MODIFIER);
    }

    /// <summary>
    /// Taken from a buyer's chance to spot that the item the player sells is a fake.
    /// </summary>
    public float GetFakeDiscoveryProbabilityModifier()
    {
        return GetCurrentSkill(PCSkill.INSIGHT) * FAKE_DISCOVERY_INSIGHT_MODIFIER;
    }

    #endregion

    #region Luck

    /// <summary>
    /// Chance (0 to 1) that a direct event is a positive one.
    /// </summary>
    public float GetPositiveDirectEventProbability()
    {
        return Mathf.Min(BASE_POSITIVE_DIRECT_EVENT_PROBABILITY + GetCurrentSkill(PCSkill.LUCK) * POSITIVE_DIRECT_EVENT_LUCK_MODIFIER,
            MAXIMUM_POSITIVE_DIRECT_EVENT_PROBABILITY);
    }

    /// <summary>
    /// Share of the maximum queue added to the day's customers; 0 with no luck.
    /// </summary>
    public float GetCustomerBonusByLuck()
    {
        return CUSTOMER_BONUS_LUCK_MODIFIER * GetCurrentSkill(PCSkill.LUCK);
    }

    #endregion

    #region Estimates

    /// <summary>
    /// The player's estimate of the item's price, or 0 when the competence is too low for the
    /// item's rarity (0 means "not estimated" everywhere). The competence used is the higher of
    /// competence and the player's current competence, e.g. an expert lending their own; with
    /// useGivenCompetence the given competence is used alone, and no game needs to be running.
    /// </summary>
    public int EstimatePriceForItem(Item item, int competence = 0, bool useGivenCompetence = false)
    {
        int usedCompetence = useGivenCompetence ? competence : Mathf.Max(competence, GetCurrentSkill(PCSkill.COMPETENCE));

        if (usedCompetence < GetCompetenceNeededForRarity(item.FinalRarity))
        {
            return 0;
        }

        float deviation = Mathf.Max(ESTIMATE_BASE_DEVIATION - usedCompetence * ESTIMATE_COMPETENCE_DEVIATION_STEP, ESTIMATE_MINIMUM_DEVIATION);
        return EstimatePrice(item.FinalPrice, deviation);
    }

    /// <summary>
    /// An expert's estimate: always made, and within 2% of the item's price before rounding.
    /// </summary>
    public static int EstimatePriceForItemByExpert(Item item)
    {
        return EstimatePrice(item.FinalPrice, EXPERT_ESTIMATE_DEVIATION);
    }

    /// <summary>
    /// A normal draw between price*(1-deviation) and price*(1+deviation), rounded to the price
    /// increment, and at least 1 so that an estimate is never taken for "not estimated".
    /// </summary>
    private static int EstimatePrice(int price, float deviation)
    {
        float estimate = RandomFromDistribution.RandomRangeNormalDistribution(price * (1f - deviation), price * (1f + deviation),
            RandomFromDistribution.ConfidenceLevel_e._95);
        return Mathf.Max(Utils.GetPriceRoundedByIncrement(Mathf.RoundToInt(estimate)), 1);
    }

    /// <summary>
    /// Commons and uncommons can always be estimated; rarer items need more competence, so the
    /// expert's 8 reaches legendaries, 9 reaches mythics and only the maximum reaches eternities.
    /// </summary>
    private static int GetCompetenceNeededForRarity(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.RARE:
                return 2;
            case Rarity.EPIC:
                return 4;
            case Rarity.LEGENDARY:
                return 6;
            case Rarity.MYTHIC:
                return 9;
            case Rarity.ETERNITY:
                return PC.MAXIMUM_SKILL_VALUE;
            default:
                return 0;
        }
    }

    #endregion
}
