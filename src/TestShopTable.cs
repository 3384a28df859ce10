using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Developer viewer that cycles through base item sprites and condition overlays.
/// </summary>
public class TestShopTable : MonoBehaviour
{
    private int maxItems;
    private int itemId = 0;
    private int conditionsId = 0;

    private Image body;
    private Image shadow;
    private Image conditions;

    // Start is called before the first frame update
    void Start()
    {
        // Steps through the base items in table order, 1 to their number (their ids have gaps).
        maxItems = DatabaseManager.Instance.GetDataService().FindAllBaseItem().Count;
        body = transform.Find("ItemAsset/Body").GetComponent<Image>();
        shadow = transform.Find("ItemAsset/ShadowMask/Shadow").GetComponent<Image>();
        conditions = transform.Find("ItemAsset/Body/ConditionsLayer").GetComponent<Image>();

        ItemAsset.SetConditionSprite((Quality)conditionsId, conditions);
    }

    public void ItemButton(bool moveForward)
    {
        // Wraps in both directions: past maxItems it goes back to 1, and below 1 it goes to
        // maxItems.
        itemId = moveForward ? itemId + 1 : itemId - 1;

        if (itemId > maxItems)
        {
            itemId = 1;
        }
        if (itemId <= 0)
        {
            itemId = maxItems;
        }

        var item = DatabaseManager.Instance.GetDataService().FindAllBaseItem()[itemId - 1];
        Sprite sprite = AssetBundleManager.Instance.GetItemSprite(item.SpriteName);
        body.sprite = sprite;
        shadow.sprite = sprite;
        GameObject.Find("ItemName/Text").GetComponent<Text>().text = TextManager.LocalizedItemName(item.Id);
    }

    public void ConditionsButton()
    {
        // Cycles through Quality values 0 to VERY_GOOD, then back to 0.
        conditionsId = conditionsId < (int)Quality.VERY_GOOD ? ++conditionsId : 0;

        ItemAsset.SetConditionSprite((Quality)conditionsId, conditions);
    }
}
