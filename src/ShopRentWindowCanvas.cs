/*
 * Shows the offer window for renting a new shop from an ad object and carries out the rental.
 * Initialize reads the offered shop from the ad's ShopForRentAdAsset, fills in the title,
 * description and image, and decides whether the OK button may be used. OkButton asks AdsManager
 * to show an interstitial. RentShop applies the new shop and marks the ad as taken. AdNotShown
 * opens a connection-problem window. The shared buttonPressed flag lets only the first press of OK
 * or Cancel act.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRentWindowCanvas : MonoBehaviour {
    [SerializeField]
    private GameObject videoIcon;
    [SerializeField]
    private GameObject connectionProblemWindowPrefab;
    [SerializeField]
    private GameObject goPremiumNoAdsButton;
    private GameObject shopAdObject;
    private BaseShop baseShop;
    /// <summary>
    /// Set by the first press of either OK or Cancel. Nothing here clears it, so later presses on
    /// this window do nothing.
    /// </summary>
    private bool buttonPressed;

    public void Initialize(GameObject shopAdParam) {
        videoIcon.SetActive(false);
        goPremiumNoAdsButton.SetActive(false);
        shopAdObject = shopAdParam;

        Text title = transform.Find("GenericWindow/Title").GetComponent<Text>();
        Text description = transform.Find("GenericWindow/Description").GetComponent<Text>();
        Image image = transform.Find("GenericWindow/Image").GetComponent<Image>();

        ShopForRentAdAsset shopForRentAdAsset = shopAdObject.GetComponent<ShopForRentAdAsset>();
        baseShop = shopForRentAdAsset.NewShop;
        title.text = TextManager.GenerateShopAdTitle(baseShop);
        BaseShop currentBaseShop = GameManager.Instance.Game.Shop.BaseShop;
        description.text = TextManager.GenerateShopAdDescription(baseShop, currentBaseShop);
        image.sprite = AssetBundleManager.Instance.GetShopSprite(baseShop.SpriteName);

        Transform okButtonTransform = transform.Find("GenericWindow/OkButton");

        transform.Find("GenericWindow/BuyFullButton").gameObject.SetActive(false);
        transform.Find("GenericWindow/PremiumOnlyText").gameObject.SetActive(false);

        // not enough money
        if (GameManager.Instance.Game.Cash < baseShop.Price) {
            // The money check returns early. A shop that costs too much shows only the money
            // message, and the video icon and premium button stay hidden.
            okButtonTransform.GetComponent<Button>().interactable = false;
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.NotEnoughMoney();
            return;
        }
        // not enough working locations
        int numberOfEmployees = ShopManager.Instance.TotalEmployeeCount();
        // Equal counts pass: 3 employees and 3 working locations can still rent, and only 4 or
        // more blocks it. The inventory test works the same way, so exactly InventorySize items is
        // accepted.
        if (numberOfEmployees > baseShop.WorkingLocations) {
            okButtonTransform.GetComponent<Button>().interactable = false;
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.NotEnoughWorkingLocations();
        }
        else if (GameManager.Instance.Game.Shop.InventoryList.Count > baseShop.InventorySize)
        {
            okButtonTransform.GetComponent<Button>().interactable = false;
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.NotEnoughInventorySpace();
        }   
        // enough money, enought working locations and inventory space
        else
        {
            okButtonTransform.GetComponentInChildren<Text>().text = TextManager.ShopRentButton();
            // The video icon and premium button appear only when the shop can be rented and
            // interstitial ads are being shown.
            if (AdsManager.InterstitialAdsAreShown()) {
                videoIcon.SetActive(true);
                goPremiumNoAdsButton.SetActive(true);
            }
        }
    }

    public void OkButton() {
        if (!buttonPressed) {
            buttonPressed = true;
            AdsManager.Instance.ShowInterstitialAdToRentShop();
        }
    }

    public void RentShop() {
        // The result of the update is handed to the congratulations window below as its last
        // argument.
        bool result = ShopManager.Instance.UpdateShop(baseShop);

        // update shop sprite
        GameObject.Find("ShopAsset").GetComponent<ShopAsset>().SetSprite();

        // Unity defers Destroy to the end of the frame, so the lines after it still run and can
        // use shopAdObject and baseShop.
        Destroy(this.gameObject);
        ShopForRentAdAsset currentShopAdAsset = shopAdObject.GetComponent<ShopForRentAdAsset>();
        // The ad object shows its X mark and loses its ad button, so this offer cannot be opened
        // again from it.
        currentShopAdAsset.XText.SetActive(true);
        currentShopAdAsset.AdButtonObject.SetActive(false);


        // Print the new shop message in a GenericWindow
        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        GenericWindow window = genericWindow.GetComponent<GenericWindow>();
        window.PrintOnWindow(TextManager.CongratsTitle(), TextManager.NewShop(), false, result);
    }

    public void CancelButton() {
        if (!buttonPressed) {
            buttonPressed = true;
            Destroy(this.gameObject);
        }
    }

    public void AdNotShown() {
        GameObject connectionProblemWindow = Instantiate(connectionProblemWindowPrefab);
        connectionProblemWindow.GetComponent<ConnectionProblemWindowCanvas>().Initialize(ConnectionGamePhase.RENT_SHOP_AD);
    }
}
