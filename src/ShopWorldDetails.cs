/*
 * On start, writes a description of the current game's shop into ShopDetailsDescription.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopWorldDetails : MonoBehaviour
{
    private void Start()
    {
        transform.Find("ShopDetailsDescription").GetComponent<Text>().text = TextManager.GenerateCurrentShopDescription(GameManager.Instance.Game.Shop);
    }
}
