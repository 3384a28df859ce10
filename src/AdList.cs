/*
 * Builds the day's ad page in two steps. Initialize adds entries to the game's per-kind ad lists
 * and counts them against TOTAL_ARTICLE_SLOTS. Those kinds are employees, sellers, rented shops, a
 * direct event, a reward event and an auction. The slots left over are filled with filler
 * articles. PopulatePage then instantiates one prefab for each stored entry and parents it under
 * an "AdPosition" child. Positions are drawn at random without repeats from a list that is rebuilt
 * on each PopulatePage call. Initialize appends to the lists and does not clear them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdList : MonoBehaviour
{
    /// <summary>
    /// Number of ad slots on the page. Initialize budgets the articles against it, and
    /// InitializeAdPositionsList numbers the positions 1 to this value.
    /// </summary>
    [SerializeField] private const int TOTAL_ARTICLE_SLOTS = 10;
    [SerializeField] private GameObject NPCAdPrefab;
    [SerializeField] private GameObject shopAdPrefab;
    [SerializeField] private GameObject eventAdPrefab;
    [SerializeField] private GameObject rewardAdPrefab;
    [SerializeField] private GameObject auctionAdPrefab;
    [SerializeField] private GameObject dummyAdPrefab;
    /// <summary>
    /// Last position number handed out by GetRandomFreeAdPosition.
    /// </summary>
    private int currentPosition; // current array position for ads
    private GameObject currentWindow; // Manages outcome windows
    /// <summary>
    /// Position numbers not yet used in the current PopulatePage pass; each draw removes one.
    /// </summary>
    private List<int> adPositionsList; // Positions available
    /// <summary>
    /// Set in Awake, so a later Awake on another AdList replaces it.
    /// </summary>
    private static AdList instance;  // Singleton instance
    public static AdList Instance { get => instance; }

    // singleton management function
    void Awake()
    {
        instance = this;
    }

    // Generate the full list of articles for the day
    public void Initialize()
    {
        // Counts the slots still free: each article added below subtracts from it, and what
        // remains becomes filler. Example: 2 employees, 1 seller, 3 shops, a direct event, no
        // reward and an auction leave 10-2-1-3-1-1 = 2 filler articles.
        int totalNumberOfArticles = TOTAL_ARTICLE_SLOTS;

        int numberOfEmployeeArticles = ArticleGeneratorService.GetRandomNumberOfEmployeeArticles(false);
        for (int i = 1; i <= numberOfEmployeeArticles; i++)
        {
            GameManager.Instance.Game.EmployeeAdList.Add(NPCGeneratorService.generateNewEmployee(false, GameManager.Instance.Game.Level));
            totalNumberOfArticles--;
        }
        // The same call with true gives the seller count; sellers are generated with true and
        // stored in EmployeeAdList next to the employees.
        int numberOfSellerArticles = ArticleGeneratorService.GetRandomNumberOfEmployeeArticles(true);
        for (int i = 1; i <= numberOfSellerArticles; i++)
        {
            GameManager.Instance.Game.EmployeeAdList.Add(NPCGeneratorService.generateNewEmployee(true, GameManager.Instance.Game.Level));
            totalNumberOfArticles--;
        }

        List<BaseShop> listOfShopArticles = ArticleGeneratorService.GenerateRandomBaseShopAdList(GameManager.Instance.Game.Shop.BaseShop);
        // A null or empty shop list adds nothing and takes no slots.
        if (listOfShopArticles != null && listOfShopArticles.Count > 0)
        {
            GameManager.Instance.Game.ShopAdList.AddRange(listOfShopArticles);
            totalNumberOfArticles = totalNumberOfArticles - listOfShopArticles.Count;
        }

        DirectEvent directEventArticle = DirectEventManager.Instance.JournalEvent;
        if (directEventArticle != null)
        {
            GameManager.Instance.Game.EventAdList.Add(directEventArticle);
            totalNumberOfArticles--;
        }

        RewardEvent rewardEventArticle = ArticleGeneratorService.GenerateFreeGiftEvent(GameManager.Instance.Game.Day, GameManager.Instance.Game.Level, false);
        if (rewardEventArticle != null)
        {
            // The reward article is kept only when a rewarded ad can be shown. Otherwise the skip
            // is reported to analytics and its slot is left for filler.
            if (AdsManager.Instance.IsRewardedAdReady)
            {
                GameManager.Instance.Game.RewardAdList.Add(rewardEventArticle);
                totalNumberOfArticles--;
            }
            else
            {
                AnalyticsService.AdNotShown(AnalyticsService.AdType.R_ARTICLE_2, AdsManager.Instance.IsInitialized, false, ConnectivityCheckerManager.Instance.InternetIsAvailable);
                Debug.Log("Skipping rewarded article because rewarded ad not ready");
            }
        }

        AuctionEvent auctionEventArticle = ArticleGeneratorService.GenerateAuctionEvent(GameManager.Instance.Game.Day, GameManager.Instance.Game.Level);
        if (auctionEventArticle != null)
        {
            GameManager.Instance.Game.AuctionAdList.Add(auctionEventArticle);
            totalNumberOfArticles--;
        }

        // Fills whatever slots the counted articles did not use.
        GameManager.Instance.Game.DummyAdList.AddRange(ArticleGeneratorService.GenerateRandomArticleList(totalNumberOfArticles));
    }

    /// <summary>
    /// Generate and create all ad objects
    /// </summary>
    public void PopulatePage()
    {
        // Resets the free positions to 1..TOTAL_ARTICLE_SLOTS before any ad is placed.
        InitializeAdPositionsList();
        foreach (Employee employee in GameManager.Instance.Game.EmployeeAdList)
        {
            GameObject newAd = Instantiate(NPCAdPrefab);
            newAd.GetComponent<EmployeeAdAsset>().Initialize(employee);
            // Passing false for worldPositionStays makes the ad keep its local layout relative to
            // the slot, not its world position.
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }

        foreach (BaseShop baseShopOption in GameManager.Instance.Game.ShopAdList)
        {
            GameObject newAd = Instantiate(shopAdPrefab);
            newAd.GetComponent<ShopForRentAdAsset>().Initialize(baseShopOption);
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }

        foreach (DirectEvent directEvent in GameManager.Instance.Game.EventAdList)
        {
            GameObject newAd = Instantiate(eventAdPrefab);
            newAd.GetComponent<EventAdAsset>().Initialize(directEvent);
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }

        foreach (RewardEvent rewardEvent in GameManager.Instance.Game.RewardAdList)
        {
            GameObject newAd = Instantiate(rewardAdPrefab);
            newAd.GetComponent<RewardAdAsset>().Initialize(rewardEvent);
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }

        foreach (AuctionEvent auctionEvent in GameManager.Instance.Game.AuctionAdList)
        {
            GameObject newAd = Instantiate(auctionAdPrefab);
            newAd.GetComponent<AuctionAdAsset>().Initialize(auctionEvent);
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }

        foreach (Article article in GameManager.Instance.Game.DummyAdList)
        {
            GameObject newAd = Instantiate(dummyAdPrefab);
            newAd.GetComponent<DummyAdAsset>().Initialize(article);
            newAd.transform.SetParent(GetRandomFreeAdPosition(), false);
        }
    }

    /// <summary>
    /// Get random ad position
    /// </summary>
    private Transform GetRandomFreeAdPosition()
    {
        // The slot is chosen at random; the "AdPosition" child objects are assumed to be numbered
        // 1 to TOTAL_ARTICLE_SLOTS.
        currentPosition = GetNextRandomFreePosition();

        // Looks up the child named "AdPosition" followed by the drawn number, e.g. "AdPosition7".
        return GetComponent<Transform>().Find("AdPosition" + currentPosition).GetComponent<Transform>();
    }

    /// <summary>
    /// Build the list of all ad positions available on the page.
    /// </summary>
    private void InitializeAdPositionsList()
    {
        adPositionsList = new List<int>();
        for (int i = 1; i <= TOTAL_ARTICLE_SLOTS; i++)
        {
            adPositionsList.Add(i);
        }
    }

    /// <summary>
    /// Get a random available position for an ad
    /// </summary>
    private int GetNextRandomFreePosition()
    {
        if (adPositionsList.Count == 0)
        {
            // -1 means every position has already been handed out in this pass.
            return -1;
        }
        // The int overload of Random.Range leaves out the upper bound, so the index runs from 0 to
        // Count - 1.
        int randomIndex = UnityEngine.Random.Range(0, adPositionsList.Count);
        int adsPosition = adPositionsList.ElementAt(randomIndex);
        // Removing the drawn entry keeps positions unique. Example: with [1,4,7], index 1 returns
        // 4 and leaves [1,7].
        adPositionsList.RemoveAt(randomIndex);

        return adsPosition;
    }
}
