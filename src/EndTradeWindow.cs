/*
 * Closes the end-of-trade window and advances the NPC queue if it has a pending next call.
 */
using UnityEngine;

public class EndTradeWindow : MonoBehaviour
{
	/// <summary>
	/// Ignores further clicks that arrive before the destruction takes effect at the end of the
	/// frame.
	/// </summary>
	private bool buttonPressed;

	public void OkButton()
	{
        if (!buttonPressed)
        {
            buttonPressed = true;
            Destroy(gameObject);

            if (NPCQueue.Instance.DoNextPlease)
            {
                NPCQueue.Instance.ExecuteNextPlease();
            }
        }
	}
}
