/*
 * Ad button for a direct event: Initialize keeps the event, and each press plays the sound and
 * opens a window prefab that describes it.
 */
using UnityEngine;

public class EventAdAsset : MonoBehaviour
{
    [SerializeField] private GameObject eventAdWindowPrefab;

    private AudioSource sfx;

    private DirectEvent directEvent;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
    }

    public void Initialize(DirectEvent directEvent)
    {
        this.directEvent = directEvent;
    }

    /// <summary>
    /// Opens the read-only window describing the event.
    /// </summary>
    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            // The window is handed the event itself, not this GameObject as the article and
            // employee ad buttons do.
            Instantiate(eventAdWindowPrefab).GetComponent<EventAdWindowCanvas>().Initialize(directEvent);

            buttonPressed = false;
        }
    }
}
