/*
 * Drives the free-gift rewarded ad window. Initialize fills its text and gift sprite, OkButton
 * asks AdsManager to show the ad, and the result comes back through RewardEventAdIsOK or
 * RewardEventAdIsNotOK. On success the reward effect is applied and shown in a generic popup, and
 * the RewardAdAsset's X text replaces its ad button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardAdWindowCanvas : MonoBehaviour
{
    [SerializeField]
    private GameObject RewardNotOkWindowPrefab;

    private RewardAdAsset rewardAd;

    private bool buttonPressed = false;

    public void Initialize(RewardAdAsset rewardAd)
    {
        this.rewardAd = rewardAd;
        gameObject.transform.Find("GenericWindow/Title").GetComponent<Text>().text = TextManager.GetRewardEffectTitle();
        gameObject.transform.Find("GenericWindow/Description").GetComponent<Text>().text = TextManager.GetRewardEffectDescription();
        gameObject.transform.Find("GenericWindow/GiftImage").GetComponent<Image>().sprite = AssetBundleManager.Instance.GetHolidayContent(HolidayType.XMAS, 1);
    }

    public void OkButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            AdsManager.Instance.ShowRewardedAdForFreeGift();
            buttonPressed = false;
        }
    }

    public void RewardEventAdIsOK(bool byCloseButton = false)
    {
        // Destroy takes effect at the end of the frame, so the code below still runs on this
        // instance.
        Destroy(gameObject);
        // A close-button dismissal only closes the window and applies no reward.
        if (!byCloseButton)
        {
            string value = DirectEventService.ResolveEventEffect(this.rewardAd.Reward.Effect, this.rewardAd.Reward.EffectValue);
            Utils.PlayEffectAudioSource(FindObjectOfType<RewardAdAsset>().GetComponent<AudioSource>());

            GameObject popupObject = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
            popupObject.GetComponent<GenericWindow>().PrintOnWindow(
                TextManager.RewardAdTitle(rewardAd.Reward),
                TextManager.RewardAdDescription(rewardAd.Reward, value),
                false,
                false);
            rewardAd.XText.SetActive(true);
            rewardAd.AdButtonObject.SetActive(false);
        }
    }

    public void RewardEventAdIsNotOK()
    {
        // A failed ad leaves this window open and adds a connection-problem window for the
        // REWARD_AD phase.
        GameObject popupObject = Instantiate(RewardNotOkWindowPrefab);
        popupObject.GetComponent<ConnectionProblemWindowCanvas>().Initialize(ConnectionGamePhase.REWARD_AD);
    }
    
    public void CancelButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Destroy(gameObject);
        }
    }
}
