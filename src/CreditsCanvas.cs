/*
 * Button handler that leaves the credits screen for the main menu.
 */
using UnityEngine;

public class CreditsCanvas : MonoBehaviour
{
    public void GoToMenuButton()
    {
        LevelManager.Instance.LoadMainMenu(true);
    }
}
