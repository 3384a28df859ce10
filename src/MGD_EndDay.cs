/*
 * Entering the end-day animator state clears the NPC renderer's list, unloads unused assets and
 * initializes EndDayManager, then opens at most one popup: the end-day tutorial unless hidden,
 * else a rate-us window on qualifying mobile days.
 */
using UnityEngine;

public class MGD_EndDay : StateMachineBehaviour {

    /// <summary>
    /// Day 98 qualifies since 98 % 49 == 0; day 50 does not.
    /// </summary>
    private const int RATE_US_DAYS = 49;
    
    private const int GO_PREMIUM_DAYS = 63;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // Clear ss list
        NPCRenderer.Instance.ClearSsList();

        // Clean NPC sprites
        Resources.UnloadUnusedAssets();

        // Load NPCs
        EndDayManager.Instance.Initialize();

        // Tutorial window (if needed)
        if (!OptionsService.IsTutorialTipHidden(TutorialTip.END_DAY)) {
            GameObject window = Instantiate(AssetBundleManager.Instance.GetTutorialWindow());
            window.GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.END_DAY, true);
            return;
        }

        // Rate us window (if needed)
        if (Utils.IsMobilePlatformOrTarget() && !OptionsService.RateUsDisplayed && GameManager.Instance.Game.Day % RATE_US_DAYS == 0) {
            Instantiate(AssetBundleManager.Instance.GetRateUsWindow());
            return;
        }
    }
}
