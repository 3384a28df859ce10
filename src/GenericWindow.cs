/*
 * Reusable message window. PrintOnWindow sets the title and description, can play this window's
 * AudioSource, and records whether closing the window should show a next-level message. OkButton
 * destroys the window and, when that flag is set, spawns a new generic window that plays
 * specialBlip.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericWindow : MonoBehaviour
{
	[SerializeField]
	private AudioClip specialBlip;

	private bool doNextLevelMessage;

	public void PrintOnWindow(string title, string description, bool makeSound = false, bool nextLvlMessage = false)
	{
		doNextLevelMessage = nextLvlMessage;

		if (makeSound)
		{
            Utils.PlayEffectAudioSource(gameObject.GetComponent<AudioSource>());
        }

        SetTitle(title);
        SetDescription(description);
    }

    private void SetTitle(string text)
    {
        transform.Find("GenericWindow/Title").GetComponent<Text>().text = text;
    }

    private void SetDescription(string text)
    {
        transform.Find("GenericWindow/Description").GetComponent<Text>().text = text;
    }

    public void DisableOkButton()
    {
        // Makes the window's close button unclickable, so OkButton cannot be triggered from it.
        transform.Find("GenericWindow/XButton").GetComponent<Button>().interactable = false;
    }

    public void OkButton()
	{
        Destroy(gameObject);

		if (doNextLevelMessage)
		{
			GameObject msg = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
			// The clip is set before PrintOnWindow so that the follow-up plays specialBlip. The
			// follow-up passes no next-level flag, so the chain stops after one message.
			msg.GetComponent<AudioSource>().clip = specialBlip;
			msg.GetComponent<GenericWindow>().PrintOnWindow(TextManager.NextLevelReachedTitle(), TextManager.NextLevelReachedDescription(), true);
		}
    }
}
