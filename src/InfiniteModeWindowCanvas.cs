/*
 * Offers continuing into infinite mode, with an option to hide its tutorial tip. The OK handler
 * forwards to whichever scene-specific manager matches the active scene.
 */
using Assets.Scripts.UnityActionExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Texture_Downloader.Scripts;
using UnityEngine.UI;

public class InfiniteModeWindowCanvas : MonoBehaviour
{
    Toggle hideTutorialToggle;

    void Start()
    {
        hideTutorialToggle = transform.Find("GenericWindow/HideTutorialToggle").GetComponent<Toggle>();
        // The toggle starts unchecked on every opening; HideTutorial writes its state when
        // invoked.
        hideTutorialToggle.isOn = false;
    }

    public void OkButton()
    {
        // Only the main menu and the winning end-game scene are handled; in any other scene, OK
        // does nothing.
        if (SceneManager.GetActiveScene().name == LevelManager.SceneNames.AA_MainMenu.ToString())
        {
            FindObjectOfType<MainMenuManager>().ContinueGame(true);
            return;
        }
        if (SceneManager.GetActiveScene().name == LevelManager.SceneNames.DA_EndGameWin.ToString())
        {
            FindObjectOfType<EndGameLinks>().ContinueGame(true);
            return;
        }

    }

    public void HideTutorial()
    {
        OptionsService.SetTutorialTipHidden(TutorialTip.INFINITE_MODE, hideTutorialToggle.isOn);
    }
}
