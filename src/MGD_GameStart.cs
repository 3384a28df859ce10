/*
 * On entering the start state, routes by the saved game phase: NULL begins a fresh start day,
 * while StartDay, MainGame and EndDay reload that phase through MainGameDirector's Load methods,
 * which also set the Load flag.
 */
using UnityEngine;

public class MGD_GameStart : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        if (GameManager.Instance.Game.GamePhase == GamePhase.NULL) {
            MainGameDirector.Instance.GoToStartDay();
        }

        else if (GameManager.Instance.Game.GamePhase == GamePhase.StartDay) {
            MainGameDirector.Instance.LoadStartDay();
        }

        else if (GameManager.Instance.Game.GamePhase == GamePhase.MainGame) {
            MainGameDirector.Instance.LoadMainGame();
        }

        else if (GameManager.Instance.Game.GamePhase == GamePhase.EndDay) {
            MainGameDirector.Instance.LoadEndDay();
        }
    }
}
