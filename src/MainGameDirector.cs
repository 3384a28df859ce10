/*
 * Drives the game's animator state machine by setting one phase bool at a time, toggling the
 * matching canvases and recording the phase in GameManager's game. Every GoTo method first clears
 * all animator bools, and the three day-phase ones also deactivate all canvases, so only the
 * requested phase's flag and canvas remain on. The Load variants run the same transition then set
 * Load, which the state behaviours read to tell a resumed phase from a fresh one.
 */
using UnityEngine;

public class MainGameDirector : MonoBehaviour {

    private static MainGameDirector instance;

    // Awake
    private void Awake() {
        // Each newly awakened director replaces the static instance, so the last one to awake is
        // the one Instance returns.
        instance = this;
    }

    public static MainGameDirector Instance {
        get {
            return instance;
        }
    }


    [SerializeField]
    private GameObject startDayCanvas;
    [SerializeField]
    private GameObject endDayCanvas;

    [SerializeField]
    private GameObject openHiglightCanvas;

    public void GoToMainGame() {
        ResetAllBools();
        ResetAllObjects();
        gameObject.GetComponent<Animator>().SetBool("MainGame", true);
        GameManager.Instance.Game.GamePhase = GamePhase.MainGame;
    }
    public void GoToEndDay() {
        ResetAllBools();
        ResetAllObjects();
        endDayCanvas.SetActive(true);
        gameObject.GetComponent<Animator>().SetBool("EndDay", true);
        GameManager.Instance.Game.GamePhase = GamePhase.EndDay;
    }
    public void GoToStartDay() {
        ResetAllBools();
        ResetAllObjects();
        startDayCanvas.SetActive(true);
        openHiglightCanvas.SetActive(true);
        gameObject.GetComponent<Animator>().SetBool("StartDay", true);
        GameManager.Instance.Game.GamePhase = GamePhase.StartDay;
    }

    /// <summary>
    /// End-game transitions clear the bools but leave the canvases and the stored game phase
    /// untouched.
    /// </summary>
    public void GoToEndGameWin() {
        ResetAllBools();
        gameObject.GetComponent<Animator>().SetBool("EndGameWin", true);
    }

    public void GoToEndGameLose() {
        ResetAllBools();
        gameObject.GetComponent<Animator>().SetBool("EndGameLose", true);
    }

    public void LoadMainGame() {
        GoToMainGame();
        // Load is set after GoToMainGame because that call's ResetAllBools clears Load; reversing
        // the order would leave it false.
        gameObject.GetComponent<Animator>().SetBool("Load", true);
    }
    public void LoadStartDay() {
        GoToStartDay();
        gameObject.GetComponent<Animator>().SetBool("Load", true);
    }
    public void LoadEndDay() {
        GoToEndDay();
        gameObject.GetComponent<Animator>().SetBool("Load", true);
    }

    private void ResetAllBools() {
        gameObject.GetComponent<Animator>().SetBool("StartDay", false);
        gameObject.GetComponent<Animator>().SetBool("MainGame", false);
        gameObject.GetComponent<Animator>().SetBool("EndDay", false);
        gameObject.GetComponent<Animator>().SetBool("EndGameWin", false);
        gameObject.GetComponent<Animator>().SetBool("EndGameLose", false);
        gameObject.GetComponent<Animator>().SetBool("Load", false);
    }

    private void ResetAllObjects() {
        startDayCanvas.SetActive(false);
        endDayCanvas.SetActive(false);
        openHiglightCanvas.SetActive(false);
    }

    public GameObject OpenHighlightCanvas {
        get {
            return openHiglightCanvas;
        }

        set {
            openHiglightCanvas = value;
        }
    }

    public bool IsStartDay() {
        return gameObject.GetComponent<Animator>().GetBool("StartDay");
    }

    public bool IsMainGame() {
        return gameObject.GetComponent<Animator>().GetBool("MainGame");
    }
}
