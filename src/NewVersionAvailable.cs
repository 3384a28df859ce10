/*
 * Shows a Text and enables its child Button only while RemoteConfigManager reports an update. The
 * coroutine re-checks every frame; each time the flag differs from the current visibility, it
 * flips it, setting the text alpha to 1 or 0 and the button's interactability to match.
 * OpenStoreURL does nothing on the Windows 64 platform or target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NewVersionAvailable : MonoBehaviour {
    private bool currentVisibility;

    private const float INVISIBLE_ALPHA = 0f;
    private const float VISIBLE_ALPHA = 1f;

    private void Start() {
        StartCoroutine(CheckIfNewVersionAvailable());
    }

    private void OnDestroy() {
        StopCoroutine(CheckIfNewVersionAvailable());
    }

    private IEnumerator CheckIfNewVersionAvailable() {
        while (true) {
            yield return new WaitUntil(() => currentVisibility != RemoteConfigManager.Instance.IsUpdateAvailable);
            SwitchVisibility();
        }
    }

    private void SwitchVisibility() {
        // Visibility starts false, so nothing appears until the flag turns true.
        currentVisibility = !currentVisibility;
        Color c = gameObject.GetComponent<Text>().color;
        c.a = currentVisibility ? VISIBLE_ALPHA : INVISIBLE_ALPHA;
        gameObject.GetComponent<Text>().color = c;
        gameObject.GetComponentInChildren<Button>().interactable = currentVisibility;
    }

    public void OpenStoreURL() {
        if (!Utils.IsWindows64PlatformOrTarget()) {
            // this is active only for play store or apple store app, not for the Windows64 platform!
            Utils.OpenStoreURL();
        }
    }
}
