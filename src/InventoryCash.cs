/*
 * Keeps a Text showing the game's cash and, whenever the cash changes, shows the signed difference
 * with an animation and a sound. The coroutine waits until the cash differs from the last shown
 * value and no difference is being shown. Animator state behaviours set and clear
 * ShowingDifference, so changes made while the animation plays are added up and appear as one
 * difference afterwards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InventoryCash : MonoBehaviour {
    private Text cashDifferenceText;
    private Outline cashDifferenceBorder;
    /// <summary>
    /// -1 means nothing has been shown yet, so the first update shows only the total.
    /// </summary>
    private int oldCash = -1;
    private bool showingDifference;

    private void Start() {
        Transform differenceTextTransform = transform.Find("DifferenceText");
        cashDifferenceText = differenceTextTransform.GetComponent<Text>();
        cashDifferenceBorder = differenceTextTransform.GetComponent<Outline>();
        StartCoroutine(InventoryCashUpdater());
    }

    private void OnDestroy() {
        StopCoroutine(InventoryCashUpdater());
    }

    private IEnumerator InventoryCashUpdater() {
        while (true) {
            yield return new WaitUntil(() => !showingDifference && GameManager.Instance.Game.Cash != oldCash);
            if (oldCash != -1) {
                int difference = GameManager.Instance.Game.Cash - oldCash;
                // E.g. going from 500 to 350, the text reads "-" plus 150.
                cashDifferenceText.text = (difference > 0 ? "+" : "-") + Utils.GetLocalizedStringForNumber(Mathf.Abs(difference));
                cashDifferenceBorder.effectColor = GameManager.Instance.Game.Cash - oldCash > 0 ? TextManager.GREEN_TEXT_COLOR : TextManager.RED_TEXT_COLOR;
                GetComponent<Animator>().SetTrigger("ShowDifference");
                Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
            }
            GetComponent<Text>().text = Utils.GetLocalizedStringForNumber(GameManager.Instance.Game.Cash);
            oldCash = GameManager.Instance.Game.Cash;
        }
    }

    public bool ShowingDifference {
        set {
            showingDifference = value;
        }
        get {
            return showingDifference;
        }
    }
}
