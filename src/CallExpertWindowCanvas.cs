/*
 * Shows the expert's verdict. Initialize plays a sound, labels the two buttons and keeps the new
 * estimate and the fake flag. ExpertRightButton writes the estimate into TradeManager, passes both
 * values to the ScanWindowCanvas found in the scene, refreshes that window's scan details and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CallExpertWindowCanvas : MonoBehaviour {

    private int newEstimate;
    private bool isFakeRecognized;

    public void Initialize(int newEstimate, bool isFakeRecognized)
    {
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());

        transform.Find("GenericWindow/ExpertRightButton/Text").GetComponent<Text>().text = TextManager.ExpertRightButton();
        transform.Find("GenericWindow/ExpertWrongButton/Text").GetComponent<Text>().text = TextManager.ExpertWrongButton();

        this.newEstimate = newEstimate;
        this.isFakeRecognized = isFakeRecognized;
    }

    public void ExpertRightButton()
    {
        TradeManager.Instance.EstimatedPrice = this.newEstimate;
        // This needs a ScanWindowCanvas in the scene, because FindObjectOfType returns null when
        // none exists.
        var scanWindowCanvas = FindObjectOfType<ScanWindowCanvas>();
        scanWindowCanvas.UpdateDataAfterQuickEstimate(this.newEstimate, this.isFakeRecognized);
        scanWindowCanvas.UpdateScanDetailsForItem();

        GameObject.Destroy(this.gameObject);
    }
}
