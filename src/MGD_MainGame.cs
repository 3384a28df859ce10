/*
 * Initializes the NPC queue on entering the main-game state, passing the animator's Load flag set
 * when resuming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGD_MainGame : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // Initialize NPC Queue
        NPCQueue.Instance.Initialize(animator.GetBool("Load"));
    }
}
