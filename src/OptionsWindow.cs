/*
 * Drives the options panel: it loads the current audio, queue-skip, beta-update and tutorial-tip
 * settings from OptionsService into its controls. Each button or toggle handler writes its change
 * straight back to OptionsService and plays a click. Controls are found by child path in Awake, so
 * Start and every handler depend on those lookups having succeeded. Start also hides the entries
 * that depend on the active scene and platform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionsWindow : MonoBehaviour {

	[SerializeField] private GameObject quitWindowCanvasPrefab;
	[SerializeField] private GameObject PrivacySettingsWindowCanvasPrefab;
	public AudioClip ticSound;
	public AudioClip buttonSound;
	
	private AudioSource sfx;
	private Slider fxSlider;
	private Slider musicSlider;
	private Toggle skipAnimationToggle;
	private Toggle showBetaUpdatesToggle;
	private Image hideTutorialButton;
	private Image showTutorialButton;

	/// <summary>
	/// Each More or Less press moves a volume by this step; for example, 0.50 becomes 0.55 or 0.45.
	/// </summary>
	private const float VOLUME_INCREMENT = 0.05f;
	/// <summary>
	/// ButtonMore and ButtonLess receive one of these strings to pick which volume to change; any
	/// other string does nothing.
	/// </summary>
	private const string FX_BUTTON = "FX";
	private const string MUSIC_BUTTON = "MUSIC";
	/// <summary>
	/// The two tutorial buttons act as a pair: the chosen one takes selectedButtonColor and the
	/// other takes unselectedButtonColor.
	/// </summary>
	private static Color32 selectedButtonColor = new Color32(107, 190, 97, 255);
	private static Color32 unselectedButtonColor = new Color32(199, 58, 40, 255);
	private GameObject showBetaUpdateField; 
	private GameObject showPrivacySettingsButton; 

	void Awake() {

		sfx = GetComponent<AudioSource>();

		fxSlider = transform.Find("FXVolume/Slider").GetComponent<Slider>();
		musicSlider = transform.Find("MusicVolume/Slider").GetComponent<Slider>();
		skipAnimationToggle = transform.Find("SkipAnimation/Toggle").GetComponent<Toggle>();
		showBetaUpdatesToggle = transform.Find("ShowBetaUpdates/Toggle").GetComponent<Toggle>();
		hideTutorialButton = transform.Find("HideTutorialButton").GetComponent<Image>();
		showTutorialButton = transform.Find("ShowTutorialButton").GetComponent<Image>();
		showBetaUpdateField = transform.Find("ShowBetaUpdates").gameObject;
		showPrivacySettingsButton = transform.Find("PrivacySettingsButton").gameObject;
	}

	void Start() {

		fxSlider.value = OptionsService.EffectsVolume;
		musicSlider.value = OptionsService.MusicVolume;
		skipAnimationToggle.isOn = OptionsService.SkipQueue;
		showBetaUpdatesToggle.isOn = OptionsService.ShowBetaUpdates;
		
		// When tips are only partly shown, neither check holds, and both buttons start unselected.
		if (OptionsService.AllTutorialTipsAreHidden()) {
			hideTutorialButton.color = selectedButtonColor;
		} else {
			hideTutorialButton.color = unselectedButtonColor;
		}

		if (OptionsService.AllTutorialTipsAreVisible()) {
			showTutorialButton.color = selectedButtonColor;
		} else {
			showTutorialButton.color = unselectedButtonColor;
		}

		if(SceneManager.GetActiveScene().name == LevelManager.SceneNames.AA_MainMenu.ToString()) {
			transform.Find("GoBackToMenuButton").gameObject.SetActive(false);
		}

		Utils.PlayEffectAudioSource(sfx, buttonSound);
		
		// The beta-update and privacy options appear only when running on, or targeting, Android
		// or iOS.
		showBetaUpdateField.SetActive(Utils.IsAndroidPlatformOrTarget() || Utils.IsIOSPlatformOrTarget());
		showPrivacySettingsButton.SetActive(Utils.IsAndroidPlatformOrTarget() || Utils.IsIOSPlatformOrTarget());
	}

	public void ButtonMore(string element) {	
		// Raises the value only while the slider is below 1. The new value goes to OptionsService
		// first, and the slider is then set from it. Music also tells MusicPlayer to apply the new
		// volume at once.
		if(element == FX_BUTTON && fxSlider.value < 1) {
			OptionsService.EffectsVolume = fxSlider.value + VOLUME_INCREMENT;
			fxSlider.value = OptionsService.EffectsVolume;
			Utils.PlayEffectAudioSource(sfx, ticSound);
		} else if(element == MUSIC_BUTTON && musicSlider.value < 1) {
			OptionsService.MusicVolume = musicSlider.value + VOLUME_INCREMENT;
			musicSlider.value = OptionsService.MusicVolume;
			MusicPlayer.Instance.UpdateMusicVolume();
			Utils.PlayEffectAudioSource(sfx, ticSound);
		}
	}

	public void ButtonLess(string element) {
		// Lowers the value only while it is above 0. The FX branch checks the slider, while the
		// music branch checks the stored volume.
		if(element == FX_BUTTON && fxSlider.value > 0) {
			OptionsService.EffectsVolume = fxSlider.value - VOLUME_INCREMENT;
			fxSlider.value = OptionsService.EffectsVolume;
			Utils.PlayEffectAudioSource(sfx, ticSound);
		} else if(element == MUSIC_BUTTON && OptionsService.MusicVolume > 0) {
			OptionsService.MusicVolume = musicSlider.value - VOLUME_INCREMENT;
			musicSlider.value = OptionsService.MusicVolume;
			MusicPlayer.Instance.UpdateMusicVolume();
			Utils.PlayEffectAudioSource(sfx, ticSound);
		}
	}

	public void HideTutorialButton() {
		hideTutorialButton.color = selectedButtonColor;
		showTutorialButton.color = unselectedButtonColor;
		OptionsService.HideAllTutorialTips();
		Utils.PlayEffectAudioSource(sfx, ticSound);
	}

	public void ShowTutorialButton() {
		hideTutorialButton.color = unselectedButtonColor;
		showTutorialButton.color = selectedButtonColor;
		OptionsService.ShowAllTutorialTips();
		Utils.PlayEffectAudioSource(sfx, ticSound);
	}

	public void ChangeAnimationToggle() {
		// NPCQueue reads this setting when the day starts, to spawn up to four customers straight
		// into place instead of walking in only the first.
		OptionsService.SkipQueue = skipAnimationToggle.isOn;
		Utils.PlayEffectAudioSource(sfx, ticSound);
	}

	public void ChangeShowBetaUpdatesToggle() {
		OptionsService.ShowBetaUpdates = showBetaUpdatesToggle.isOn;
		Utils.PlayEffectAudioSource(sfx, ticSound);
	}

	public void PrivacySettingsButton() {
		Instantiate(PrivacySettingsWindowCanvasPrefab);
	}

	/// <summary>
	/// The window destroys itself after asking LevelManager to load the main menu.
	/// </summary>
	public void GoBackToMenuButton() {
		LevelManager.Instance.LoadMainMenu(true);
		Destroy(gameObject);
	}

	public void QuitGameButton() {
		Instantiate(quitWindowCanvasPrefab);
	}
}
