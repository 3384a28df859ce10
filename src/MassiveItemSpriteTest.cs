/*
 * Checks every base item returned by the data service for a sprite, logs an error for each lookup
 * that comes back null, and then logs the total number of misses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MassiveItemSpriteTest : MonoBehaviour
{
    public bool go = false;
    
    void Start()
    {
        if(!go)
            return;

        List<BaseItem> baseItemList = DatabaseManager.Instance.GetDataService().FindAllBaseItem();
        Debug.Log("Total base item are: "+baseItemList.Count);
        
        int missingSpriteCount = 0;
        foreach (BaseItem baseItem in baseItemList)
        {
            // A null result from GetItemSprite counts as a missing sprite; the error line names
            // the item through its localized name.
            if (AssetBundleManager.Instance.GetItemSprite(baseItem.SpriteName) == null)
            {
                Debug.LogError("Sprite name "+baseItem.SpriteName+" not found for base item "+TextManager.LocalizedItemName(baseItem.Id));
                missingSpriteCount++;
            }
        }    
        Debug.Log("ItemSpriteTest ended with "+missingSpriteCount+" error(s)");
    }
}
