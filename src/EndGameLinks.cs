/*
 * Handles the end-game screen buttons: return to the main menu, start a new game, or continue the
 * saved game. Each action plays the click sound from this object's AudioSource.
 */
using UnityEngine;

public class EndGameLinks : MonoBehaviour
{
	private AudioSource sfx;

	[SerializeField]
	private GameObject infiniteModeWindowPrefab;

	private void Start ()
	{
		sfx = GetComponent<AudioSource>();
	}
	
	public void GoToMainMenu()
	{
        Utils.PlayEffectAudioSource(sfx);
        LevelManager.Instance.LoadMainMenu(true);
    }

	public void NewGame()
	{
        Utils.PlayEffectAudioSource(sfx);
        GameManager.Instance.StartNewGame();
        LevelManager.Instance.StartGame();
	}

	/// <summary>
	/// Shows the infinite-mode explanation window unless that tutorial tip is hidden. Passing true
	/// skips the window and loads the saved game directly.
	/// </summary>
	public void ContinueGame(bool goAnyway = false)
	{
		if (!goAnyway && !OptionsService.IsTutorialTipHidden(TutorialTip.INFINITE_MODE))
		{
			GameObject win = Instantiate(infiniteModeWindowPrefab);
			win.GetComponent<GenericWindow>().PrintOnWindow(TextManager.InfiniteModeTitle(), TextManager.InfiniteModeDescription());
		}
		else
		{
			Utils.PlayEffectAudioSource(sfx);
			LevelManager.Instance.LoadGame(SaveService.LoadGame());
		}
	}
}
