/*
 * Instantiates a new options window from the assigned prefab on each click.
 */
using UnityEngine;

public class GameOptionsButton : MonoBehaviour
{
	[SerializeField]
	private GameObject optionsWindow;

	public void OpenOptionsWindow()
	{
		Instantiate(optionsWindow);
	}
}
