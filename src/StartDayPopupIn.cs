/*
 * Links the start-of-day popup animation to the scene. Entering the state hides the ShopAsset
 * background, calls WriteCartello and enables the GameInfo buttons; leaving the state disables
 * those buttons again.
 */
using UnityEngine;

public class StartDayPopupIn : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        FindObjectOfType<ShopAsset>().HideCartelloBackgroud();

        var startDayCanvas = FindObjectOfType<StartDayCanvass>();
        startDayCanvas.WriteCartello();

        var gameInfo = FindObjectOfType<GameInfo>();
        gameInfo.SetButtonsInteractable(true);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var gameInfo = FindObjectOfType<GameInfo>();
        gameInfo.SetButtonsInteractable(false);
    }
}
