/*
 * Shows the inventory's item count over its maximum size, e.g. "12/20", and redraws only when
 * either number changes. The updater coroutine is started from both Start and OnEnable, and all
 * coroutines stop when the object is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InventorySize : MonoBehaviour {
    /// <summary>
    /// -1 differs from any list count, so the first check draws the text at once.
    /// </summary>
    private int oldItemCount = -1;
    private int oldMaxSize = -1;

    private void Start() {
        StartCoroutine(InventorySizeUpdater());
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    private void OnEnable() {
        StartCoroutine(InventorySizeUpdater());
    }

    private void OnDestroy() {
        StopCoroutine(InventorySizeUpdater());
    }

    private IEnumerator InventorySizeUpdater() {
        while (true) {
            yield return new WaitUntil(() => GameManager.Instance.Game.Shop.InventoryList.Count != oldItemCount
                || GameManager.Instance.Game.Shop.BaseShop.InventorySize != oldMaxSize);
            GetComponent<Text>().text = GameManager.Instance.Game.Shop.InventoryList.Count + "/" + GameManager.Instance.Game.Shop.BaseShop.InventorySize;
            oldItemCount = GameManager.Instance.Game.Shop.InventoryList.Count;
            oldMaxSize = GameManager.Instance.Game.Shop.BaseShop.InventorySize;
        }
    }
}
