/*
 * Turns a press-and-hold on a button into a flag on CounterOfferDisplay: pointer down sets the
 * increment or decrement flag, as chosen by the increment field, and pointer up clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerListenerInc : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private GameObject counterOfferDisplay;
    /// <summary>
    /// Selects which of the two flags both handlers touch, so down and up address the same one.
    /// </summary>
    public bool increment;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (increment)
        {
            counterOfferDisplay.GetComponent<CounterOfferDisplay>().IncrementOfferButton = true;
        }
        else
        {
            counterOfferDisplay.GetComponent<CounterOfferDisplay>().DecrementOfferButton = true;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (increment)
        {
            counterOfferDisplay.GetComponent<CounterOfferDisplay>().IncrementOfferButton = false;
        }
        else
        {
            counterOfferDisplay.GetComponent<CounterOfferDisplay>().DecrementOfferButton = false;
        }
    }
}
