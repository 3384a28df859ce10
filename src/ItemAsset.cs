using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item shown on the shop table for the customer at the counter: its picture and shadow, the
/// wear overlay of its condition and the rays of its rarity. The static helpers draw the same
/// overlay and rays on the other item pictures (inventory, scanner, auctions).
/// </summary>
public class ItemAsset : MonoBehaviour
{
    private Image body;
    private Image shadow;
    private Image conditionsLayer;
    private GameObject rays;

    private void Awake()
    {
        body = transform.Find("Body").GetComponent<Image>();
        shadow = transform.Find("ShadowMask/Shadow").GetComponent<Image>();
        conditionsLayer = transform.Find("Body/ConditionsLayer").GetComponent<Image>();
        rays = transform.Find("ScaledRays/Rays").gameObject;
    }

    /// <summary>
    /// Shows the item the customer brings or asks for.
    /// </summary>
    public void Initialize(NPC npc)
    {
        Sprite sprite = AssetBundleManager.Instance.GetItemSprite(npc.Item.BaseItem.SpriteName);
        body.sprite = sprite;
        shadow.sprite = sprite;
        body.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
        SetConditionSprite(npc.Item.Quality, conditionsLayer);
        SetItemRays(npc.Item.FinalRarity, rays);
    }

    /// <summary>
    /// Clears the table once the customer has gone.
    /// </summary>
    public void Reset()
    {
        body.sprite = null;
        shadow.sprite = null;
        body.gameObject.SetActive(false);
        shadow.gameObject.SetActive(false);
        rays.SetActive(false);
    }

    /// <summary>
    /// Worn items (terrible and bad condition) get their wear overlay; the others show none, so the
    /// layer is made transparent.
    /// </summary>
    public static void SetConditionSprite(Quality quality, Image conditionsLayer)
    {
        Sprite overlay = null;
        switch (quality)
        {
            case Quality.TERRIBLE:
            case Quality.BAD:
                overlay = AssetBundleManager.Instance.GetItemSprite("conditions_" + quality.ToString().ToLower());
                break;
        }
        conditionsLayer.sprite = overlay;
        conditionsLayer.color = overlay != null ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Rays behind the item for every rarity above common, in the rarity's colour.
    /// </summary>
    public static void SetItemRays(Rarity rarity, GameObject rays)
    {
        bool visible = rarity != Rarity.COMMON;
        rays.SetActive(visible);
        if (visible)
        {
            rays.GetComponent<Image>().color = RarityMethods.getColor(rarity);
        }
    }
}
