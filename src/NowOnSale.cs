/*
 * Fades a Text in or out by alpha to follow RemoteConfigManager's IsPremiumOnSale.
 * CheckIfPremiumIsOnSale waits until the flag differs from the current visibility, then flips it,
 * setting alpha to 1 when visible and 0 when hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NowOnSale : MonoBehaviour {
    private bool currentVisibility;

    private const float INVISIBLE_ALPHA = 0f;
    private const float VISIBLE_ALPHA = 1f;

    private void Start() {
    }

    private void OnDestroy() {
        StopCoroutine(CheckIfPremiumIsOnSale());
    }

    private IEnumerator CheckIfPremiumIsOnSale() {
        while (true) {
            yield return new WaitUntil(() => currentVisibility != RemoteConfigManager.Instance.IsPremiumOnSale);
            SwitchVisibility();
        }
    }

    private void SwitchVisibility() {
        currentVisibility = !currentVisibility;
        Color c = gameObject.GetComponent<Text>().color;
        c.a = currentVisibility ? VISIBLE_ALPHA : INVISIBLE_ALPHA;
        gameObject.GetComponent<Text>().color = c;
    }
}
