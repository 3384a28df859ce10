/*
 * Drives the start-of-day screen: a journal showing the day and week numbers, and a sign whose
 * button opens the shop. Initialize resets the screen for a new day. OpenButton disables the sign
 * and sets the animator's exit flag. The exit animation then calls back into this class to blank
 * the sign and switch to the main game.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start-of-day journal and shop sign; the journal's exit animation calls the private ClearCartello
/// and OpenShop as events.
/// </summary>
public class StartDayCanvass : MonoBehaviour
{
    private AudioSource sfx;
    [SerializeField]
    private AudioClip journalSound;
    [SerializeField]
    private AudioClip taccuinoSound;
    [SerializeField]
    private AudioClip employeeFireSound;

    /// <summary>
    /// This field is static, so every instance shares it, and the last one to run Awake owns it.
    /// </summary>
    private static Animator thisAnimator;
    private Button openButton;
    private ShopAsset shopAsset;
    private Text dayString;
    private Text weekString;

    private void Awake()
    {
        sfx = GetComponent<AudioSource>();
        thisAnimator = GetComponent<Animator>();
        openButton = transform.Find("Cartello/OpenButton").GetComponent<Button>();
        shopAsset = GameObject.Find("ShopAsset").GetComponent<ShopAsset>();
        dayString = transform.Find("DailyJournal/CalendarDayValue").GetComponent<Text>();
        weekString = transform.Find("DailyJournal/CalendarWeekValue").GetComponent<Text>();
    }

    public void Initialize()
    {
        sfx.clip = journalSound;
        Utils.PlayEffectAudioSource(sfx);

        // Both numbers come from the single running day counter Game.Day. Utils turns that counter
        // into a day within the week and a week number.
        dayString.text = Utils.GetDayOfWeekNumber(GameManager.Instance.Game.Day).ToString();
        weekString.text = Utils.GetWeekNumber(GameManager.Instance.Game.Day).ToString();
        // Resetting exit to false lets the exit animation play again after an earlier OpenButton
        // set it to true.
        thisAnimator.SetBool("exit", false);
        openButton.interactable = true;
    }

    public void OpenButton()
    {
        // The button is disabled first so a second tap cannot start the exit twice. Initialize
        // enables it again for the next day.
        openButton.interactable = false;
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);
        MainGameDirector.Instance.OpenHighlightCanvas.SetActive(false);

        thisAnimator.SetBool("exit", true);
        
        FindObjectOfType<TableGameInfo>().SetInventoryButton(true);
        if(!OptionsService.IsTutorialTipHidden(TutorialTip.MAIN_GAME)) 
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>()
                .Initialize(TutorialTip.MAIN_GAME);
    }

    /// <summary>
    /// Called by an animation event of the journal's exit; clears the journal before switching
    /// to the main game.
    /// </summary>
    private void OpenShop()
    {
        shopAsset.ShowCartelloBackgroud();
        StartDayManager.Instance.ClearJournal();
        MainGameDirector.Instance.GoToMainGame();
    }

    private void ClearCartello()
    {
        openButton.transform.Find("Text").GetComponent<Text>().text = "";
    }

    public void WriteCartello()
    {
        // Puts the sign's label back after ClearCartello blanked it.
        openButton.transform.Find("Text").GetComponent<Text>().text = "OPEN";
    }

    public void PlayFireSound()
    {
        sfx.clip = employeeFireSound;
        Utils.PlayEffectAudioSource(sfx);
    }

    public void PlayTaccuinoSound()
    {
        sfx.clip = taccuinoSound;
        Utils.PlayEffectAudioSource(sfx);
    }

    private void PrintOnPopupWindow(string title, string description)
    {
        GameObject generalInfo = Instantiate(AssetBundleManager.Instance.GetGenericBigWindow());
        generalInfo.GetComponent<GenericWindow>().PrintOnWindow(title, description, false, false);
    }
}
