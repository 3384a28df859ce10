using UnityEngine;

public class MGD_StartDay : StateMachineBehaviour {

  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    // Initialize StartDayManager to update stats
    StartDayManager.Instance.Initialize(animator.GetBool("Load"));

    // Update day and articles/auctions of canvas
    FindObjectOfType<StartDayCanvass>().Initialize();

    // Tutorial window (if needed)
    if (!OptionsService.IsTutorialTipHidden(TutorialTip.START_DAY)) {
      GameObject window = Instantiate(AssetBundleManager.Instance.GetTutorialWindow());
      window.GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.START_DAY, true);
    }
  }
}
