using UnityEngine;
using UnityEngine.SceneManagement;

public class PreSceneCanvasManager : MonoBehaviour
{
    [SerializeField] private GameObject privacyWindowPrefab = null; //not used by platforms that are platform-dependent (i.e PC)

    /// <summary>
    /// Order matters: the PC check runs first, so a stored consent choice is ignored there and the
    /// window is never shown.
    /// </summary>
    void Start()
    {
        // on PC we skip directly to the main menu, it's platform-dependent
        if (Utils.IsWindows64PlatformOrTarget()){
            Debug.Log("Playing on PC, skipping consent window");
            LevelManager.Instance.BasicLoadScene(LevelManager.SceneNames.AA_MainMenu);
        }
        else if (OptionsService.AnalyticsConsent.HasValue) // there is already a consent choice, shouldn't happen since is checked before loading the scene
        {
            Debug.Log("Consent already asked: " + OptionsService.AnalyticsConsent);
            LevelManager.Instance.BasicLoadScene(LevelManager.SceneNames.AA_MainMenu);
        }
        else {
            // The consent window itself loads the main menu once a choice is made.
            Instantiate(privacyWindowPrefab);
        }        
    }
}
