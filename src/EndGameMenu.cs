/*
 * Handles the end-game menu's main-menu button by asking LevelManager to load the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameMenu : MonoBehaviour
{
	public void MainMenuButton()
	{
		LevelManager.Instance.LoadMainMenu(true);
    }

	public void GameStatsButton()
	{
		
	}
}
