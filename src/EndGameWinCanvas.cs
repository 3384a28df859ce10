/*
 * Puts GameManager's end-game text into Description when the screen starts, and always hides the
 * paid-version button.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameWinCanvas : MonoBehaviour
{
    private void Start()
    {
        transform.Find("Description").GetComponent<Text>().text = GameManager.Instance.EndGameDescription;
        transform.Find("GetPaidVersionButton").gameObject.SetActive(false);
    }
}
