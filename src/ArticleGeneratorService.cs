/*
 * Builds the random content shown in the game's windows: how many shop and employee ads appear,
 * which shops are advertised, lists of articles, free cash gifts and weekly auction events. Most
 * picks go through RandomFromDistribution.RandomChoiceFollowingDistribution, which takes a list of
 * weights and returns an index into a matching list of candidates. Every member is static and the
 * class keeps no state of its own. The one piece of shared state is
 * GameManager.Instance.Game.NextAuctionBuyDay, which GenerateAuctionBuyEvent both reads and
 * reschedules. GenerateAuctionEvent tries buy auctions before sell auctions, and
 * AUCTION_SELL_RESULT_DAY is read by AuctionSellResultService.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Generates Articles list, single Article, Events, Auctions etc. for the various window inside the game
/// </summary>
public class ArticleGeneratorService
{
    /// <summary>
    /// Days 1 to 7 never get a free gift unless generation is forced; from day 8 on, the gift is
    /// rolled with FREE_GIFT_PROBABILITY.
    /// </summary>
    private const int INITIAL_DAYS_WITHOUT_FREE_GIFT = 7;
    private static float FREE_GIFT_PROBABILITY = 0.7f;
    /// <summary>
    /// Weights for one or two shop ads, 65 to 35; GetRandomNumberOfShopArticles turns index 0 into
    /// one ad and index 1 into two.
    /// </summary>
    private const float ONE_SHOP_AD_WEIGHT = 65.0f;
    private const float TWO_SHOP_AD_WEIGHT = 35.0f;
    /// <summary>
    /// A candidate shop gets BOOSTED_WEIGHT_FOR_SHOP when its fame is 1 to
    /// FAME_POINTS_DISTANCE_FOR_BOOSTED_WEIGHT_FOR_SHOP points above the current shop's fame, and
    /// BASE_WEIGHT_FOR_SHOP otherwise, so slightly more famous shops weigh four times as much.
    /// </summary>
    private const float BASE_WEIGHT_FOR_SHOP = 1.0f;
    private const float BOOSTED_WEIGHT_FOR_SHOP = 4.0f;
    private const int FAME_POINTS_DISTANCE_FOR_BOOSTED_WEIGHT_FOR_SHOP = 3;
    /// <summary>
    /// Weights of 80 to 20 for one or two employee ads, read by GetRandomNumberOfEmployeeArticles.
    /// </summary>
    private const float ONE_ACTIVE_NPC_AD_WEIGHT = 80.0f;
    private const float TWO_ACTIVE_NPC_AD_WEIGHT = 20.0f;
    private const float ONE_PASSIVE_NPC_AD_WEIGHT = 80.0f;
    private const float TWO_PASSIVE_NPC_AD_WEIGHT = 20.0f;
    /// <summary>
    /// Buy and sell auctions stay off up to and including day 14.
    /// </summary>
    private const int INITIAL_DAYS_WITHOUT_AUCTION_BUY = 14;
    private const int INITIAL_DAYS_WITHOUT_AUCTION_SELL = 14;
    private const int AUCTION_BUY_MIN_ITEMS_NUMBER = 2;
    private const int AUCTION_BUY_MAX_ITEMS_NUMBER = 4;
    private const int AUCTION_BUY_STORAGE_MIN_ITEMS_NUMBER = 3;
    private const int AUCTION_BUY_STORAGE_MAX_ITEMS_NUMBER = 4;
    /// <summary>
    /// Week day numbers are compared with Utils.GetDayOfWeekNumber: sell auctions open on day 1,
    /// ordinary buy auctions are scheduled on days 2 to 5, the sell result comes on day 6 and
    /// storage buy auctions run on day 7.
    /// </summary>
    private const int AUCTION_SELL_DAY = 1;
    private const int AUCTION_BUY_MIN_WEEK_DAY = 2;
    private const int AUCTION_BUY_MAX_WEEK_DAY = 5;
    public const int AUCTION_SELL_RESULT_DAY = 6;
    private const int AUCTION_BUY_STORAGE_DAY = 7;

    // BaseShop

    public static List<BaseShop> GenerateRandomBaseShopAdList(BaseShop currentShop)
    {
        // Returns one or two shops other than currentShop and distinct from each other. The
        // current shop's id seeds the exclusion list, so a shop is never advertised to itself.
        List<BaseShop> adList = new List<BaseShop>();
        int numberOfShopAd = GetRandomNumberOfShopArticles();
        if (numberOfShopAd == 0)
        {
            return adList;
        }

        List<int> idList = new List<int>();
        idList.Add(currentShop.Id);

        // Randomly choose the other shops to put in adlist
        for (int i = 1; i <= numberOfShopAd; i++)
        {
            // Each pick adds its id to idList, so the next draw cannot return the same shop; with
            // two ads, the second draw is weighted over the remaining shops only.
            BaseShop newAd = FindDifferentRandomBaseShop(idList, currentShop.FamePoints);
            if (newAd == null)
            {
                // If we can't find any others (it should never happen), we stop trying to find new shops
                break;
            }
            adList.Add(newAd);
            idList.Add(newAd.Id);
        }

        return adList;
    }

    /// <summary>
    /// Builds two parallel lists, candidates and their weights, so the index returned by the
    /// weighted draw maps straight to a shop. Example: with current fame 5, a shop with fame 7
    /// (difference 2) gets weight 4, while shops with fame 5, 9 or 3 get weight 1.
    /// </summary>
    private static BaseShop FindDifferentRandomBaseShop(List<int> excludingIdList, int currentShopFamePoints)
    {
        List<BaseShop> baseShopList = new List<BaseShop>();
        List<float> distributionList = new List<float>();
        foreach (BaseShop baseShop in DatabaseManager.Instance.GetDataService().GetAllBaseShop())
        {
            if (!excludingIdList.Contains(baseShop.Id))
            {
                baseShopList.Add(baseShop);
                bool boostedWeightDistance = (baseShop.FamePoints - currentShopFamePoints) > 0
                    && (baseShop.FamePoints - currentShopFamePoints) <= FAME_POINTS_DISTANCE_FOR_BOOSTED_WEIGHT_FOR_SHOP;
                distributionList.Add(boostedWeightDistance ? BOOSTED_WEIGHT_FOR_SHOP : BASE_WEIGHT_FOR_SHOP);
            }
        }

        int index = RandomFromDistribution.RandomChoiceFollowingDistribution(distributionList.ToList());
        return baseShopList.ElementAt(index);
    }

    // return 1 or 2
    private static int GetRandomNumberOfShopArticles()
    {
        // The draw returns index 0 or 1 over the weights 65 and 35 (total 100), and adding one
        // turns it into one or two ads.
        List<float> distributionValues = new List<float>()
        {
            ONE_SHOP_AD_WEIGHT,
            TWO_SHOP_AD_WEIGHT
        };

        return RandomFromDistribution.RandomChoiceFollowingDistribution(distributionValues) + 1;
    }

    // NPC

    public static int GetRandomNumberOfEmployeeArticles(bool isActive)
    {
        // Draws over the 80 and 20 weights and adds one, giving one ad or two.
        List<float> distributionValues = new List<float>();
        distributionValues.Add(ONE_ACTIVE_NPC_AD_WEIGHT);
        distributionValues.Add(TWO_ACTIVE_NPC_AD_WEIGHT);

        return RandomFromDistribution.RandomChoiceFollowingDistribution(distributionValues) + 1;
    }

    // Articles
    public static List<Article> GenerateRandomArticleList(int size)
    {
        // A size of 1 takes a single article straight from FindRandomArticle; larger sizes are
        // drawn without repeats from a pool of ids.
        List<Article> articleList = new List<Article>();

        if (size == 1)
        {
            articleList.Add(DatabaseManager.Instance.GetDataService().FindRandomArticle());
            return articleList;
        }

        // The pool holds ids 1 through CountAllArticle(), so article ids are taken as running
        // without gaps from 1.
        int articleIdCount = DatabaseManager.Instance.GetDataService().CountAllArticle();
        List<int> articleIdList = new List<int>();
        for (int i = 1; i <= articleIdCount; i++)
        {
            articleIdList.Add(i);
        }

        // Each pass picks a random position in the remaining pool, loads that article and removes
        // its id, so no article appears twice; the loop ends once the list holds size articles.
        while (articleList.Count != size)
        {
            int element = Utils.getRandomIndexForList(articleIdList.Count);
            articleList.Add(DatabaseManager.Instance.GetDataService()
                .FindArticle(articleIdList.ElementAt(element)));
            articleIdList.RemoveAt(element);
        }

        return articleList;
    }

    // Event
    public static RewardEvent GenerateFreeGiftEvent(int day, PCLevel level, bool forceGeneration = false)
    {
        // forceGeneration skips the day, platform and probability checks and goes straight to
        // picking a tier.
        if (!forceGeneration)
        {
            if (day <= INITIAL_DAYS_WITHOUT_FREE_GIFT)
            {
                return null;
            }

            // Outside mobile platforms or targets no gift is rolled unless forced; on mobile the
            // gift still needs the 0.7 check below.
            if (!Utils.IsMobilePlatformOrTarget())
            {
                return null;
            }

            if (!Utils.probabilityCheck(FREE_GIFT_PROBABILITY))
            {
                return null;
            }
        }

        return GenerateRewardFromTiers(level);
    }

    /// <summary>
    /// Each reward has its own frequency and grants cash between two thresholds
    ///  </summary>
    private static RewardEvent GenerateRewardFromTiers(PCLevel level)
    {
        // Builds one cash reward per tier and a parallel list of tier frequencies, then the
        // weighted draw decides which reward is returned. Amounts are rolled for all four tiers
        // even though only one reward is kept.
        List<float> frequencyDistribution = new List<float>();
        List<RewardEvent> rewardsPool = new List<RewardEvent>();
        // Both thresholds of every tier are scaled by this level multiplier before rounding.
        float rewardMultiplier = PCLevelMethods.GetFreeGiftCashMultiplierByLevel(level);

        RewardEventTier currentTier;
        foreach (var tierValue in System.Enum.GetValues(typeof(RewardEventTier)))
        {
            currentTier = (RewardEventTier)tierValue;
            // Any enum value outside the four cash tiers throws, so a new RewardEventTier needs
            // its own case here as well as a threshold and a frequency.
            switch (currentTier)
            {
                case RewardEventTier.CASH_1:
                case RewardEventTier.CASH_2:
                case RewardEventTier.CASH_3:
                case RewardEventTier.CASH_4:
                    RewardEvent rewardEvent = new RewardEvent();
                    rewardEvent.Effect = EventEffect.WIN_CASH;
                    #region Seta la quantità di soldi che saranno assegnati nel Direct Event
                    int minCash = Mathf.RoundToInt(GetCashThresholdForRewardEventTier(currentTier, true) * rewardMultiplier);
                    int maxCash = Mathf.RoundToInt(GetCashThresholdForRewardEventTier(currentTier, false) * rewardMultiplier);
                    // Random.Range with ints excludes its upper bound, hence the +1 that makes
                    // maxCash reachable. Example: with multiplier 1.5, CASH_2 spans 600*1.5=900 to
                    // 800*1.5=1200, so EffectValue is a whole number from 900 to 1200.
                    rewardEvent.EffectValue = Random.Range(minCash, maxCash + 1);
                    #endregion
                    rewardsPool.Add(rewardEvent);

                    frequencyDistribution.Add(GetFrequencyForRewardEventTier(currentTier));
                    break;
                default:
                    throw new UnityException("Reward event not present in GenerateRewardFromTiers: " + currentTier);
            }
        }

        // The weights 50, 25, 15 and 10 (total 100) follow enum order, the same order as
        // rewardsPool, so the index picks the matching reward.
        int currentRewardIndex = RandomFromDistribution.RandomChoiceFollowingDistribution(frequencyDistribution);
        return rewardsPool.ElementAt(currentRewardIndex);
    }

    public static AuctionEvent GenerateAuctionEvent(int currentDay, PCLevel level)
    {
        // Buy auctions take priority, and the sell check runs only when no buy auction comes back.
        // The buy call still runs first because it can also reschedule NextAuctionBuyDay.
        AuctionEvent auctionEvent = GenerateAuctionBuyEvent(currentDay, level);
        if (auctionEvent != null)
        {
            return auctionEvent;
        }

        return GenerateAuctionSellEvent(currentDay, level);
    }

    public static AuctionEvent GenerateAuctionBuyEvent(int currentDay, PCLevel level)
    {
        if (currentDay <= INITIAL_DAYS_WITHOUT_AUCTION_BUY)
        {
            return null;
        }

        // The storage auction is checked before the scheduled day, so week day 7 after day 14
        // always yields a storage auction of 3 or 4 items, whatever NextAuctionBuyDay holds.
        if (Utils.GetDayOfWeekNumber(currentDay) == AUCTION_BUY_STORAGE_DAY)
        {
            var auctionBuyEvent = new AuctionEvent
            {
                AuctionType = AuctionType.TO_BUY_STORAGE,
            };
            auctionBuyEvent.ItemsNumber = GenerateItemsNumberByAuctionType(auctionBuyEvent.AuctionType);
            return auctionBuyEvent;
        }

        // On the scheduled day an ordinary buy auction of 2 to 4 items is returned.
        // NextAuctionBuyDay is left unchanged and is replaced only by a later call, once that day
        // has passed.
        if (GameManager.Instance.Game.NextAuctionBuyDay == currentDay)
        {
            var auctionBuyEvent = new AuctionEvent
            {
                AuctionType = AuctionType.TO_BUY,
            };
            auctionBuyEvent.ItemsNumber = GenerateItemsNumberByAuctionType(auctionBuyEvent.AuctionType);
            return auctionBuyEvent;
        }

        // A scheduled day still in the future means waiting. Getting past this check means the
        // scheduled day is earlier than today, so a new one is rolled.
        if (GameManager.Instance.Game.NextAuctionBuyDay > currentDay)
        {
            return null;
        }

        // Picks week day 2 to 5 of the week that starts today, or of the next week if today is not
        // a first day. Example: with a first day of 15 the result is 15 - 1 + (2 to 5), so day 16
        // to 19; the call returns no auction on the day it schedules.
        int firstDayOfWeek = Utils.IsFirstDayOfWeek(currentDay) ? currentDay : Utils.GetNextFirstDayOfWeek(currentDay);
        GameManager.Instance.Game.NextAuctionBuyDay = firstDayOfWeek - 1 + Random.Range(AUCTION_BUY_MIN_WEEK_DAY, AUCTION_BUY_MAX_WEEK_DAY + 1);
        Debug.Log("Setting NextAuctionBuyDay to " + GameManager.Instance.Game.NextAuctionBuyDay);
        return null;
    }

    public static int GenerateItemsNumberByAuctionType(AuctionType auctionType)
    {
        // Random.Range's exclusive int maximum is offset by +1, giving 2 to 4 items for TO_BUY and
        // 3 to 4 for TO_BUY_STORAGE; any other type, TO_SELL included, throws.
        switch (auctionType)
        {
            case AuctionType.TO_BUY:
                return Random.Range(AUCTION_BUY_MIN_ITEMS_NUMBER, AUCTION_BUY_MAX_ITEMS_NUMBER + 1);
            case AuctionType.TO_BUY_STORAGE:
                return Random.Range(AUCTION_BUY_STORAGE_MIN_ITEMS_NUMBER, AUCTION_BUY_STORAGE_MAX_ITEMS_NUMBER + 1);
            default:
                throw new UnityException("Unkown AuctionType " + auctionType + " in GenerateItemsNumberByAuctionType");
        }
    }

    public static AuctionEvent GenerateAuctionSellEvent(int currentDay, PCLevel level)
    {
        // A sell auction opens only after day 14, on week day 1, and only if the shop has at least
        // one sellable item; it always auctions a single item.
        if (currentDay <= INITIAL_DAYS_WITHOUT_AUCTION_SELL)
        {
            return null;
        }
        if (Utils.GetDayOfWeekNumber(currentDay) == AUCTION_SELL_DAY
            && ShopManager.Instance.GetSellableItemsList(false).Count > 0)
        {
            return new AuctionEvent
            {
                AuctionType = AuctionType.TO_SELL,
                ItemsNumber = 1,
            };
        }
        return null;
    }

    #region private methods
    /// <summary>
    /// The order here fixes the order of rewardsPool and of the weights in GenerateRewardFromTiers.
    /// </summary>
    private enum RewardEventTier
    {
        CASH_1, CASH_2, CASH_3, CASH_4
    }

    /// <summary>
    /// Base cash bounds per tier before the level multiplier. Each tier spans 200 and the tiers
    /// step up by 300, so CASH_1 is 300 to 500 and CASH_4 is 1200 to 1400.
    /// </summary>
    private static int GetCashThresholdForRewardEventTier(RewardEventTier rewardEventTier, bool isMin)
    {
        switch (rewardEventTier)
        {
            case RewardEventTier.CASH_1:
                return isMin ? 300 : 500;
            case RewardEventTier.CASH_2:
                return isMin ? 600 : 800;
            case RewardEventTier.CASH_3:
                return isMin ? 900 : 1100;
            case RewardEventTier.CASH_4:
                return isMin ? 1200 : 1400;
            default:
                throw new UnityException("No cash threshold for RewardEventTier " + rewardEventTier);
        }
    }

    /// <summary>
    /// Weights for the tier draw; they total 100, so CASH_1 has half of the total weight and CASH_4
    /// a tenth.
    /// </summary>
    private static float GetFrequencyForRewardEventTier(RewardEventTier rewardEventTier)
    {
        switch (rewardEventTier)
        {
            case RewardEventTier.CASH_1:
                return 50.0f;
            case RewardEventTier.CASH_2:
                return 25.0f;
            case RewardEventTier.CASH_3:
                return 15.0f;
            case RewardEventTier.CASH_4:
                return 10.0f;
            default:
                throw new UnityException("No frequency for RewardEventTier " + rewardEventTier);
        }
    }
    #endregion
}
