/*
 * Ad button for an article: Initialize keeps the article, and each press plays the sound and opens
 * a window prefab, handing it this GameObject so the window can read the article back.
 */
using UnityEngine;

public class DummyAdAsset : MonoBehaviour
{
    [SerializeField] private GameObject dummyAdWindowPrefab;

    private AudioSource sfx;

    private Article dummyAd;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
    }

    public void Initialize(Article article)
    {
        this.dummyAd = article;
    }

    /// <summary>
    /// Opens the article's window on this GameObject, so the window can read DummyAd.
    /// </summary>
    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            Instantiate(dummyAdWindowPrefab).GetComponent<DummyAdWindowCanvas>().Initialize(this.gameObject);

            // The flag is cleared in the same call, so it only blocks a press made while this one
            // runs.
            buttonPressed = false;
        }
    }

    public Article DummyAd { get => dummyAd; set => dummyAd = value; }
}
