/*
 * Entering this animator state marks the scene's InventoryCash as showing a difference, which
 * pauses its updates.
 */
using UnityEngine;

public class InventoryCashShowDifference : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        FindObjectOfType<InventoryCash>().ShowingDifference = true;
    }
}
