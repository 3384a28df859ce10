/*
 * Rate-us prompt that plays a sound and fills its text on open. Both rating and declining set
 * RateUsDisplayed, while Later closes the window and leaves the flag as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsWindowCanvas : MonoBehaviour
{
    void Start ()
    {
        transform.Find("GenericWindow/Description").GetComponent<Text>().text = TextManager.RateUs();
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());
    }
    
    public void RateUsButton()
    {
        OptionsService.RateUsDisplayed = true;
        Utils.OpenRateUsURL();
        Destroy(gameObject);
    }

    public void Cancel()
    {
        OptionsService.RateUsDisplayed = true;
        Destroy(gameObject);
    }

    public void Later()
    {
        Destroy(gameObject);
    }
}
