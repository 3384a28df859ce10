/*
 * Describes a direct event. Initialize sets the window's title and description from the event
 * through TextManager, with null as the description's second argument, and cancel closes the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventAdWindowCanvas : MonoBehaviour {

    public void Initialize(DirectEvent directEvent)
    {
        Text title = transform.Find("GenericWindow/Title").GetComponent<Text>();
        Text description = transform.Find("GenericWindow/Description").GetComponent<Text>();

        title.text = TextManager.DirectEventTitle(directEvent);
        description.text = TextManager.GenerateEventAdDescription(directEvent, null);
    }

    public void CancelButton()
    {
        GameObject.Destroy(this.gameObject);
    }
}
