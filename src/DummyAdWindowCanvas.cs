/*
 * Fills the window's title and description from the ad object passed in, and closes the window on
 * cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DummyAdWindowCanvas : MonoBehaviour {

    public void Initialize(GameObject dummyAdParam)
    {
        Text title = transform.Find("GenericWindow/Title").GetComponent<Text>();
        Text description = transform.Find("GenericWindow/Description").GetComponent<Text>();

        // The passed object must carry a DummyAdAsset. Its DummyAd value drives both texts.
        DummyAdAsset dummyAd = dummyAdParam.GetComponent<DummyAdAsset>();
        title.text = TextManager.DummyAdTitle(dummyAd.DummyAd);
        description.text = TextManager.DummyAdDesc(dummyAd.DummyAd);
    }

    public void CancelButton()
    {
        GameObject.Destroy(this.gameObject);
    }
}
