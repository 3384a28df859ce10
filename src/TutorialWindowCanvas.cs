/*
 * Shows one tutorial tip in a window and uses the window's toggle to record in OptionsService
 * whether that tip stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindowCanvas : MonoBehaviour {
    private TutorialTip tutorialTip;
    private Toggle hideTutorialToggle;
    
    private void Awake() {
        hideTutorialToggle = transform.Find("GenericWindow/HideTutorialToggle").GetComponent<Toggle>();
        // Because the toggle starts on, the tip is stored as hidden unless the player clears it.
        hideTutorialToggle.isOn = true;
        
        Text title = transform.Find("GenericWindow/Title").GetComponent<Text>();
        title.text = TextManager.TutorialTipTitle();
    }

    public void Initialize(TutorialTip tutorialTip, bool withSound = true) {
        this.tutorialTip = tutorialTip;
        
        Text description = transform.Find("GenericWindow/Description").GetComponent<Text>();
        description.text = TextManager.TutorialTipText(tutorialTip);
        
        if (withSound) {
            Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
        }
        // This runs at once, so with the toggle's default the tip is already marked hidden when
        // the window first appears. A later call stores whatever the toggle holds at that time.
        HideTutorial();
    }

    public void HideTutorial() {
        OptionsService.SetTutorialTipHidden(tutorialTip, hideTutorialToggle.isOn);
    }
}
