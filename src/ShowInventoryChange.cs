/*
 * Keeps the animator's Showing bool true while this state runs, so other code can wait for the
 * state to end.
 */
using UnityEngine;

public class ShowInventoryChange : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Showing", true);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Showing", false);
    }
}
