using UnityEngine;
using UnityEngine.SceneManagement;

/* 
 * Handles the ConsentWindow buttons behaviours (AU window)
 */

public class PrivacyWindowCanvasManager : MonoBehaviour
{

    private bool isButtonPressed = false;
    
    public void ConsentButton(bool consentValue)
    {
        // Guards against a second click storing a different choice or loading the main menu twice.
        if (!isButtonPressed) {
            isButtonPressed = true;
            // Stored before any scene change, so the choice survives even if the load fails.
            OptionsService.AnalyticsConsent = consentValue;
            // Only the preliminary scene moves on to the main menu; elsewhere the window just
            // closes itself.
            if (SceneManager.GetActiveScene().name == LevelManager.SceneNames.A0_PreliminaryScene.ToString())
            { // preliminary scene is the only one that can ask, other scenes check if it was already asked which is not the case here, so it's safe.
                LevelManager.Instance.BasicLoadScene(LevelManager.SceneNames.AA_MainMenu); //everything has been setted, main menu scene is loaded
            }
            else {
                Destroy(gameObject);
            }

        }
    }
}
