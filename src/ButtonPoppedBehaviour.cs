using UnityEngine;

public class ButtonPoppedBehaviour : StateMachineBehaviour {
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Clears the pop trigger flag so the pop does not re-fire.
		animator.SetBool("pop", false);
	}
}
