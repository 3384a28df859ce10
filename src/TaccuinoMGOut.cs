/*
 * On entering the state, sets TableGameInfo.IsIn to false and disables its inventory button.
 */
using UnityEngine;

public class TaccuinoMGOut : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var tableGameInfo = FindObjectOfType<TableGameInfo>();
        tableGameInfo.IsIn = false;
        tableGameInfo.SetInventoryButton(false);
    }
}
