using UnityEngine;

public class TrashItemWindowCanvas : MonoBehaviour
{
    [SerializeField]
    private AudioClip trashSound;

    private InventoryItem item;

    public void Initialize(InventoryItem item)
    {
        this.item = item;
        GetComponent<GenericWindow>().PrintOnWindow(TextManager.TrashItemTitle(), TextManager.TrashItemDescription(), true, false);
    }

    public void OkButton()
    {
        TaccuinoWindowCanvas taccuinoWindow = FindObjectOfType<TaccuinoWindowCanvas>();
        taccuinoWindow.Sfx.clip = trashSound;
        Utils.PlayEffectAudioSource(taccuinoWindow.Sfx);
        // The notebook is reopened on the inventory page after the item is removed, so the list no
        // longer shows that item.
        Destroy(gameObject);
        ShopManager.Instance.RemoveItem(this.item);
        taccuinoWindow.Initialize((int)TaccuinoMode.INVENTORY);
    }
}
