/*
 * On selection, hands the field's number to the parent CounterOfferDisplay as its starting value,
 * then clears the field.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldAddOn : MonoBehaviour, ISelectHandler
{
    private InputField inputField;
    private void Start()
    {
        inputField = GetComponent<InputField>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Empty text counts as 0.
        GetComponentInParent<CounterOfferDisplay>().StartingDisplayedNumber = int.Parse(string.IsNullOrEmpty(inputField.text) ? "0" : inputField.text);
        inputField.text = "";
    }
}
