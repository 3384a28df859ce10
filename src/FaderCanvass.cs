/*
 * Fades between scenes and survives scene loads. At start it waits until the Animator's fadeOut
 * flag is false, which FadeDone sets, then asks LevelManager to load while fading. When a new
 * scene loads it sets fadeIn, and ExecuteDestroy removes the fader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FaderCanvass : MonoBehaviour {

    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        StartCoroutine(LoadLevel());
    }

    private void OnDestroy()
    {
        StopCoroutine(LoadLevel());
    }

    private IEnumerator LoadLevel()
    {
        yield return new WaitUntil(() => !this.GetComponent<Animator>().GetBool("fadeOut"));
        LevelManager.Instance.LoadWhileFading();
    }

    private void OnLevelWasLoaded()
    {
        this.GetComponent<Animator>().SetBool("fadeIn", true);
    }

    public void FadeDone()
    {
        GetComponent<Animator>().SetBool("fadeOut", false);
    }

    public void ExecuteDestroy()
    {
        GameObject.Destroy(this.gameObject);
    }
}
