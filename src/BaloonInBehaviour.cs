using UnityEngine;

public class BaloonInBehaviour : StateMachineBehaviour {
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Mirrors the Animator parameter on entry so transitions keyed on IsIn see the state just
		// entered.
		animator.SetBool("IsIn", true);
	}
}
