/*
 * Shows a connection-failure window for one ConnectionGamePhase. Initialize sets the message and
 * gives the close button a waiting time that depends on the phase. RetryButton locks both buttons,
 * asks ConnectivityCheckerManager to test the connection, and checks the result three seconds
 * later in a coroutine. If online, the game continues; otherwise the buttons are restored.
 * ContinueGameFlow destroys the window and resumes the flow the phase belongs to, and the close
 * button reaches it with byCloseButton set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionProblemWindowCanvas : MonoBehaviour
{
    private const int DEFAULT_SECONDS_TO_WAIT = 30;

    private GameObject retryButton;
    private GameObject closeButton;
    private Text description;
    private ConnectionGamePhase gamePhase;
    private bool inRetry;

    /// <summary>
    /// Children are cached in Awake so that Initialize, RetryButton and the coroutine can all use
    /// them.
    /// </summary>
    private void Awake()
    {
        retryButton = transform.Find("GenericWindow/RetryButton").gameObject;
        closeButton = transform.Find("GenericWindow/CloseButton").gameObject;
        description = transform.Find("GenericWindow/Description").GetComponent<Text>();
    }

    private void OnDestroy()
    {
        StopCoroutine(IEConnectionCheck());
    }

    public void Initialize(ConnectionGamePhase phase)
    {
        this.gamePhase = phase;
        var getPaidButton = transform.Find("GenericWindow/BuyFullButton").gameObject;
        getPaidButton.GetComponent<GetPaidVersionButton>().GamePhase = this.gamePhase.ToString();
        getPaidButton.SetActive(false);

        // REWARD_AD gets its own failure text and every other phase gets the generic connection
        // message. The coroutine restores the same choice after a failed retry.
        description.text = this.gamePhase == ConnectionGamePhase.REWARD_AD
            ? TextManager.AdRewardFailed()
            : TextManager.ConnectionProblemDescription();
        // Example: END_DAY_AD passes 30 seconds to the close button, while REWARD_AD passes 0.
        closeButton.GetComponent<ConnectionWindowCloseButton>().Initialize(GetSecondsToWait());
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
    }

    private int GetSecondsToWait()
    {
        if (GamePhaseHasSecondsToWait())
        {
            return DEFAULT_SECONDS_TO_WAIT;
        }
        else
        {
            return 0;
        }
    }

    private bool GamePhaseHasSecondsToWait()
    {
        switch (this.gamePhase)
        {
            case ConnectionGamePhase.END_DAY_AD:
            case ConnectionGamePhase.RENT_SHOP_AD:
                return true;
            case ConnectionGamePhase.REWARD_AD:
            case ConnectionGamePhase.AUCTION_BUY_AD:
                return false;
            // A phase without a case logs an error and is treated as having no wait.
            default:
                Debug.LogError("ConnectionProblem - GamePhaseHasSecondsToWait: no data for " + this.gamePhase.ToString());
                return false;
        }
    }

    public void RetryButton()
    {
        inRetry = true;
        retryButton.GetComponent<Button>().interactable = false;
        closeButton.GetComponent<Button>().interactable = false;
        description.text = TextManager.ConnectionChecking();
        ConnectivityCheckerManager.Instance.TestConnection();
        // The result is read only after a 3-second realtime wait, which keeps running even when
        // Time.timeScale is 0.
        StartCoroutine(IEConnectionCheck());
    }

    private IEnumerator IEConnectionCheck()
    {
        yield return new WaitForSecondsRealtime(3f);
        if (ConnectivityCheckerManager.Instance.InternetIsAvailable)
        {
            this.ContinueGameFlow();
            yield break;
        }

        retryButton.GetComponent<Button>().interactable = true;
        // The close button becomes clickable again only if its ConnectionWindowCloseButton reports
        // IsActive.
        closeButton.GetComponent<Button>().interactable = closeButton.GetComponent<ConnectionWindowCloseButton>().IsActive;
        description.text = gamePhase == ConnectionGamePhase.REWARD_AD
            ? TextManager.AdRewardFailed()
            : TextManager.ConnectionProblemDescription();
        inRetry = false;
    }

    public void CloseButton()
    {
        ContinueGameFlow(true);
    }

    public void ContinueGameFlow(bool byCloseButton = false)
    {
        // Destroy is deferred to the end of the frame, so the switch below still runs. Each branch
        // looks up its target with FindObjectOfType and expects it to be present.
        GameObject.Destroy(this.gameObject);

        switch (this.gamePhase)
        {
            case ConnectionGamePhase.END_DAY_AD:
                FindObjectOfType<EndDayManager>().ExecuteContinueEndDay(true);
                break;
            case ConnectionGamePhase.RENT_SHOP_AD:
                FindObjectOfType<ShopRentWindowCanvas>().RentShop();
                break;
            case ConnectionGamePhase.REWARD_AD:
                // For the two ad phases, closing reports the outcome with byCloseButton true,
                // while a successful retry goes through the ad window's OkButton path.
                if (byCloseButton)
                {
                    FindObjectOfType<RewardAdWindowCanvas>().RewardEventAdIsOK(byCloseButton);
                }
                else
                {
                    FindObjectOfType<RewardAdWindowCanvas>().OkButton();
                }
                break;
            case ConnectionGamePhase.AUCTION_BUY_AD:
                if (byCloseButton)
                {
                    FindObjectOfType<AuctionAdWindowCanvas>().AuctionEventAdIsOK(byCloseButton);
                }
                else
                {
                    FindObjectOfType<AuctionAdWindowCanvas>().OkButton();
                }
                break;
            default:
                Debug.LogError("ConnectionProblem - ContinueGameFlow: no actions for " + this.gamePhase.ToString());
                break;
        }
    }

    /// <summary>
    /// True from RetryButton until a check fails. Other code can also set it.
    /// </summary>
    public bool InRetry { get { return inRetry; } set { inRetry = value; } }
}
