/*
 * Draws the player's shop for its district. SetSprite, run from Start, has ShopManager render the
 * stock, then sets the background, the counter, the item details panel, the single visible shelf
 * group and the item sprites for the current Position. The shown items follow
 * ShopManager.ItemsInShop, a list of sprite names indexed like the SpriteRenderers under the
 * district's ShowedItems child. AddSprite and RemoveSprite change one entry and its renderer
 * together, and RecallItems rebuilds every renderer from the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopAsset : MonoBehaviour
{

    [SerializeField] GameObject suburbShelves;
    [SerializeField] GameObject commercialShelves;
    [SerializeField] GameObject downtownShelves;
    [SerializeField] GameObject mainstreetShelves;

    [SerializeField] Sprite lavagna;
    [SerializeField] Sprite monitor;

    SpriteRenderer cartelloBackground;

    void Awake()
    {
        // Cached in Awake, which runs before any Start, so the sign toggles can be used from the
        // first frame.
        cartelloBackground = transform.Find("CartelloBackground").GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        SetSprite();
    }

    public void UpdateItemsInShop()
    {
        // Renders the stock through ShopManager and redraws the item renderers, leaving the
        // background, table and shelves untouched.
        ShopManager.Instance.RenderItemsInShop(GameManager.Instance.Game.Shop.BaseShop.Position);
        RecallItems(GameManager.Instance.Game.Shop.BaseShop.Position);
    }

    public void SetSprite()
    {
        Position shopPosition = GameManager.Instance.Game.Shop.BaseShop.Position;
        ShopManager.Instance.RenderItemsInShop(shopPosition);

        transform.Find("Background").GetComponent<SpriteRenderer>().sprite =
            AssetBundleManager.Instance.GetShopSprite(GameManager.Instance.Game.Shop.BaseShop.SpriteName);

        RenderTable(shopPosition);
        RenderItemDetails(shopPosition);

        RenderShelves(shopPosition);

        RecallItems(shopPosition);
    }

    private void RenderTable(Position shopPosition)
    {
        Sprite spriteForTable;

        switch (shopPosition)
        {
            case Position.SUBURB:
                // Each district's counter sprite is loaded from the asset bundle by a fixed name;
                // any other Position throws before the table changes.
                spriteForTable = AssetBundleManager.Instance.GetShopSprite("suburb_table");
                break;
            case Position.COMMERCIAL_DISTRICT:
                spriteForTable = AssetBundleManager.Instance.GetShopSprite("commercial_table");
                break;
            case Position.DOWNTOWN:
                spriteForTable = AssetBundleManager.Instance.GetShopSprite("downtown_table");
                break;
            case Position.MAIN_STREET:
                spriteForTable = AssetBundleManager.Instance.GetShopSprite("mainstreet_table");
                break;
            default:
                throw new UnityException("Unknown shopPosition for RenderTable!");
        }

        // GameObject.Find searches the whole scene by name, so ShopTable need not be a child of
        // this shop.
        GameObject.Find("ShopTable").GetComponent<Image>().sprite = spriteForTable;
    }

    private void RenderItemDetails(Position shopPosition)
    {
        Sprite spriteForItemDetails;

        switch (shopPosition)
        {
            case Position.SUBURB:
                // The suburb shop uses the lavagna sprite, and the other three districts share the
                // monitor sprite.
                spriteForItemDetails = lavagna;
                break;
            case Position.COMMERCIAL_DISTRICT:
            case Position.DOWNTOWN:
            case Position.MAIN_STREET:
                spriteForItemDetails = monitor;
                break;
            default:
                throw new UnityException("Unknown shopPosition for RenderItemDetails!");
        }

        // Takes the first Image found on ItemDetails or its children.
        GameObject.Find("ItemDetails").transform.GetComponentInChildren<Image>().sprite = spriteForItemDetails;
    }

    private void RenderShelves(Position shopPosition)
    {
        // For each of the four known positions, exactly one shelf group is shown; any other value
        // leaves all four as they were.
        if (shopPosition == Position.SUBURB)
        {
            suburbShelves.SetActive(true);
            commercialShelves.SetActive(false);
            downtownShelves.SetActive(false);
            mainstreetShelves.SetActive(false);
        }

        if (shopPosition == Position.COMMERCIAL_DISTRICT)
        {
            suburbShelves.SetActive(false);
            commercialShelves.SetActive(true);
            downtownShelves.SetActive(false);
            mainstreetShelves.SetActive(false);
        }

        if (shopPosition == Position.DOWNTOWN)
        {
            suburbShelves.SetActive(false);
            commercialShelves.SetActive(false);
            downtownShelves.SetActive(true);
            mainstreetShelves.SetActive(false);
        }

        if (shopPosition == Position.MAIN_STREET)
        {
            suburbShelves.SetActive(false);
            commercialShelves.SetActive(false);
            downtownShelves.SetActive(false);
            mainstreetShelves.SetActive(true);
        }
    }

    private void RecallItems(Position shopPosition)
    {
        // Normalizzo gli oggetti in base a "shopPosition"
        foreach (SpriteRenderer itemToNormalize in GetItemsToShowFromPosition(Position.SUBURB))
            itemToNormalize.sprite = null;

        foreach (SpriteRenderer itemToNormalize in GetItemsToShowFromPosition(Position.COMMERCIAL_DISTRICT))
            itemToNormalize.sprite = null;

        foreach (SpriteRenderer itemToNormalize in GetItemsToShowFromPosition(Position.DOWNTOWN))
            itemToNormalize.sprite = null;

        foreach (SpriteRenderer itemToNormalize in GetItemsToShowFromPosition(Position.MAIN_STREET))
            itemToNormalize.sprite = null;

        SpriteRenderer[] itemSprites = GetItemsToShowFromPosition(shopPosition);

        for (int i = 0; i < itemSprites.Length; i++)
        {
            // Slot i shows ItemsInShop[i], and null entries stay cleared. ItemsInShop must have at
            // least as many entries as there are renderers.
            if (ShopManager.Instance.ItemsInShop[i] != null)
                itemSprites[i].sprite = AssetBundleManager.Instance.GetItemSprite(
                    ShopManager.Instance.ItemsInShop[i]);
        }
    }

    public void AddSprite(Item item)
    {
        SpriteRenderer[] items = GetItemsToShowFromPosition(GameManager.Instance.Game.Shop.BaseShop.Position);

        for (int i = 0; i < items.Length; i++)
        {
            // The item goes into the first free entry: with the names a, empty, c it lands at
            // index 1. When every slot is taken, nothing happens.
            if (String.IsNullOrEmpty(ShopManager.Instance.ItemsInShop[i]))
            {
                ShopManager.Instance.ItemsInShop[i] = item.BaseItem.SpriteName;
                items[i].sprite = AssetBundleManager.Instance.GetItemSprite(item.BaseItem.SpriteName);
                return;
            }
        }
    }

    public void RemoveSprite(Item item)
    {
        SpriteRenderer[] items = GetItemsToShowFromPosition(GameManager.Instance.Game.Shop.BaseShop.Position);

        for (int i = 0; i < items.Length; i++)
        {
            // Matches by sprite name, so with two copies of one item only the first is cleared.
            // The entry becomes an empty string, which AddSprite treats as free.
            if (ShopManager.Instance.ItemsInShop[i] == item.BaseItem.SpriteName)
            {
                ShopManager.Instance.ItemsInShop[i] = "";
                items[i].sprite = null;
                return;
            }
        }
    }

    private SpriteRenderer[] GetItemsToShowFromPosition(Position shopPosition)
    {
        switch (shopPosition)
        {
            case Position.SUBURB:
                // Without includeInactive, GetComponentsInChildren skips inactive children and
                // also returns a SpriteRenderer on the group itself. Its order sets the slot index
                // each renderer gets.
                return transform.Find("ShowedItems/Suburb").transform.GetComponentsInChildren<SpriteRenderer>();
            case Position.COMMERCIAL_DISTRICT:
                return transform.Find("ShowedItems/Commercial").transform.GetComponentsInChildren<SpriteRenderer>();
            case Position.DOWNTOWN:
                return transform.Find("ShowedItems/Downtown").transform.GetComponentsInChildren<SpriteRenderer>();
            case Position.MAIN_STREET:
                return transform.Find("ShowedItems/Mainstreet").transform.GetComponentsInChildren<SpriteRenderer>();
            default:
                // An unknown position gives an empty array, so the loops that use it do nothing.
                return new SpriteRenderer[0];
        }
    }

    public void ShowCartelloBackgroud()
    {
        cartelloBackground.enabled = true;
    }

    public void HideCartelloBackgroud()
    {
        cartelloBackground.enabled = false;
    }

    void AnimationDone()
    {
        GetComponent<Animator>().SetBool("zoomOut", false);
    }
}
