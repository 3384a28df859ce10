/*
 * On entering the state, sets TableGameInfo.IsIn to true and enables its inventory button.
 */
using UnityEngine;

public class TaccuinoMGIn : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var tableGameInfo = FindObjectOfType<TableGameInfo>();
        tableGameInfo.IsIn = true;
        tableGameInfo.SetInventoryButton(true);
    }
}
