/*
 * Plays the window's sound on open and destroys the window on Cancel.
 */
using UnityEngine;

public class GoPremiumWindowCanvas : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
    }

    public void Cancel()
    {
        Destroy(gameObject);
    }
}
