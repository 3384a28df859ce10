/*
 * Counts down a close button. Initialize starts a coroutine that disables the button and shows
 * "Wait Ns..." once per real-time second. At zero it shows "Close", sets IsActive, and enables the
 * button unless ConnectionProblemWindowCanvas reports a retry in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionWindowCloseButton : MonoBehaviour
{
    private bool isActive;
    private int secondsToWait;
    private Text buttonText;

    private void Awake()
    {
        buttonText = transform.GetComponentInChildren<Text>();
    }

    public void Initialize(int secondsToWait)
    {
        this.secondsToWait = secondsToWait;
        StartCoroutine(DecreaseSecondsToWait());
    }

    public bool IsActive { get => isActive; set => isActive = value; }

    private void OnDestroy()
    {
        StopCoroutine(DecreaseSecondsToWait());
    }

    private IEnumerator DecreaseSecondsToWait()
    {
        if (secondsToWait > 0)
        {
            isActive = false;
            GetComponent<Button>().interactable = false;
            buttonText.text = "Wait " + secondsToWait + "s...";
            // Realtime waiting keeps the countdown running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(1f);
            secondsToWait--;
            // Each tick starts a new coroutine for the next second instead of looping.
            StartCoroutine(DecreaseSecondsToWait());
        }
        else
        {
            // During a retry the button stays non-interactable, although IsActive still becomes
            // true below.
            GetComponent<Button>().interactable = FindObjectOfType<ConnectionProblemWindowCanvas>().InRetry ? false : true;
            buttonText.text = "Close";
            isActive = true;
        }
    }
}
