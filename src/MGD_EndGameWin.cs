/*
 * Entering the win state makes LevelManager load the winning ending.
 */
using UnityEngine;

public class MGD_EndGameWin : StateMachineBehaviour {
	
  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    LevelManager.Instance.LoadEndGameWin();
  }
}
