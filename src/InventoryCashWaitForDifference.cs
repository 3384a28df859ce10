/*
 * Entering this animator state clears InventoryCash's flag, so its coroutine can pick up the next
 * cash change.
 */
using UnityEngine;

public class InventoryCashWaitForDifference : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        FindObjectOfType<InventoryCash>().ShowingDifference = false;
    }
}
