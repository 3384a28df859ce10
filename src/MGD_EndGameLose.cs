/*
 * Entering the lose state makes LevelManager load the losing ending.
 */
using UnityEngine;

public class MGD_EndGameLose : StateMachineBehaviour {
	
  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    LevelManager.Instance.LoadEndGameLose();
  }
}
