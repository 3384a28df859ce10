/*
 * Shows the employee count over the shop's working locations, e.g. "3/5", and redraws only when
 * either number changes. The updater coroutine is started from both Start and OnEnable, and all
 * coroutines stop when the object is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InventoryEmployees : MonoBehaviour {
    /// <summary>
    /// -1 differs from any list count, so the first check draws the text at once.
    /// </summary>
    private int oldActualEmp = -1;
    private int oldTotalEmp = -1;

    private void Start() {
        StartCoroutine(InventoryEmployeeUpdater());
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    private void OnEnable() {
        StartCoroutine(InventoryEmployeeUpdater());
    }

    private void OnDestroy() {
        StopCoroutine(InventoryEmployeeUpdater());
    }

    private IEnumerator InventoryEmployeeUpdater() {
        while (true) {
            yield return new WaitUntil(() => ShopManager.Instance.TotalEmployeeList().Count != oldActualEmp
                || GameManager.Instance.Game.Shop.BaseShop.WorkingLocations != oldTotalEmp);
            GetComponent<Text>().text = ShopManager.Instance.TotalEmployeeList().Count + "/" + GameManager.Instance.Game.Shop.BaseShop.WorkingLocations;
            oldActualEmp = ShopManager.Instance.TotalEmployeeList().Count;
            oldTotalEmp = GameManager.Instance.Game.Shop.BaseShop.WorkingLocations;
        }
    }
}
