using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the attached scrollbar from top to bottom at a constant speed, then stops.
/// </summary>
public class TestAutoScrollbar : MonoBehaviour
{
    private static float SCROLL_VELOCITY = 0.5f;



    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Scrollbar>().value = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<Scrollbar>().value > 0)
        {
            // At 0.5 per second a full scroll takes about two seconds; the last step may take the
            // value below zero.
            GetComponent<Scrollbar>().value -= SCROLL_VELOCITY * Time.deltaTime;
        }
    }
}
