/*
 * Plays the object's own AudioSource when it starts, and removes the whole object when Autokill is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrainwashCanvas : MonoBehaviour {

    private void Start()
    {
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
    }

    public void Autokill()
    {
        GameObject.Destroy(this.gameObject);
    }

}
