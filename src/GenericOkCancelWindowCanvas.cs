/*
 * Ok/cancel window reused for two save-overwrite prompts. One Initialize method must be called
 * after Awake; it sets the title and description and records which prompt this is. OkButton then
 * calls the matching action on an object found in the scene and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericOkCancelWindowCanvas : MonoBehaviour
{
    /// <summary>
    /// Stays null until an Initialize method runs.
    /// </summary>
    private SpecificWindowInitialization? specificWindowInitialization;
    private Text titleText;
    private Text descriptionText;

    /// <summary>
    /// Caches the text components so that the Initialize methods can be called right after
    /// instantiation.
    /// </summary>
    private void Awake()
    {
        titleText = transform.Find("GenericWindow/Title").GetComponent<Text>();
        descriptionText = transform.Find("GenericWindow/Description").GetComponent<Text>();
    }

    public void InitializeForGPGDownloadOverrideLocalSave()
    {
        specificWindowInitialization = SpecificWindowInitialization.GPG_DOWNLOAD_OVERRIDE_LOCAL_SAVE;

        this.titleText.text = TextManager.GPGCloudDownloadOverrideSaveTitle();
        this.descriptionText.text = TextManager.GPGCloudDownloadOverrideSaveDescription();
    }

    public void InitializeForMainMenuOverrideSave()
    {
        specificWindowInitialization = SpecificWindowInitialization.MAIN_MENU_OVERRIDE_SAVE;

        this.titleText.text = TextManager.MainMenuOverrideSaveTitle();
        this.descriptionText.text = TextManager.MainMenuOverrideSaveDescription();
    }

    public void OkButton()
    {
        switch(specificWindowInitialization)
        {
            case SpecificWindowInitialization.GPG_DOWNLOAD_OVERRIDE_LOCAL_SAVE:
                // Needs a GPGWindowCanvas in the scene, because FindObjectOfType returns null when
                // none exists.
                FindObjectOfType<GPGWindowCanvas>().DownloadFromCloud(true);
                break;

            case SpecificWindowInitialization.MAIN_MENU_OVERRIDE_SAVE:
                FindObjectOfType<MainMenuManager>().StartGame(true);
                break;

            default:
                // Reached when no Initialize method was called. The exception stops the method
                // before Destroy, so the window stays open.
                throw new UnityException("SpecificWindowInitialization unknown in GenericOkCancelWindowCanvas!");
        }

        Destroy(gameObject);
    }

    private enum SpecificWindowInitialization
    {
        GPG_DOWNLOAD_OVERRIDE_LOCAL_SAVE,
        MAIN_MENU_OVERRIDE_SAVE
    }
}
