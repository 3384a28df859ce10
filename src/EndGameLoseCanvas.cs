/*
 * Puts the end-game text held by GameManager into the Description child when the screen starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameLoseCanvas : MonoBehaviour
{
    private void Start()
    {
        transform.Find("Description").GetComponent<Text>().text = GameManager.Instance.EndGameDescription;
    }
}
