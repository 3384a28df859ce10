using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Controls for the counter offer: held buttons that repeat and speed up, plus a typed number
/// field.
/// </summary>
public class CounterOfferDisplay : MonoBehaviour
{
    private AudioSource sfx; // The instance of the Audio Source
    [SerializeField] private AudioClip regulatorButton; // Click of regulator

    // Buttons Bool Values
    private bool incrementOfferButton;
    private bool decrementOfferButton;
    private bool buttonsActive;

    // Private Variables
    private int priceGap;
    private int maxOffer;
    private InputField inputText;
    private Text displayText;
    private TradeControls tradeControls;
    private int startingDisplayedNumber;

    // Start is called before the first frame update
    void Start()
    {
        sfx = GetComponent<AudioSource>();
        inputText = transform.GetComponentInChildren<InputField>();
        displayText = transform.Find("DisplayText").GetComponent<Text>();
        tradeControls = FindObjectOfType<TradeControls>();
        inputText.keyboardType = TouchScreenKeyboardType.NumberPad;
        StartCoroutine(IEIncrementButton());
        StartCoroutine(IEDecrementButton());
    }

    private void OnDestroy()
    {
        StopCoroutine(IEIncrementButton());
        StopCoroutine(IEDecrementButton());
    }

    /// <summary>
    /// Initialize the contract offer using the initialPrice as counter offer
    /// </summary>
    public void Inizialize(int initialPrice, int maxOffer = -1)
    {
        this.maxOffer = maxOffer;
        priceGap = Utils.GetCounterOfferIncrement(initialPrice);
        // The starting price is snapped to the step size for its range.
        tradeControls.CounterOffer = Utils.GetPriceRoundedByIncrement(initialPrice, priceGap);
        inputText.interactable = true;
        inputText.text = tradeControls.CounterOffer.ToString();
        displayText.text = Utils.GetLocalizedStringForNumber(tradeControls.CounterOffer);
        buttonsActive = true;
    }

    /// <summary>
    /// Clean data when the counter offer is not visible
    /// </summary>
    public void DeInizialize()
    {
        inputText.text = "";
        displayText.text = "";
        inputText.interactable = false;
        buttonsActive = false;
    }

    /// <summary>
    ///  IE for the increment counter button
    /// </summary>
    private IEnumerator IEIncrementButton()
    {
        while (true)
        {
            // The coroutine stays idle until the buttons are live and held, then repeats until the
            // button is released.
            yield return new WaitUntil(() => buttonsActive && incrementOfferButton);
            for (int i = 1; incrementOfferButton; i++)
            {
                float lastLoopTime = Time.time;
                // A maxOffer of -1 means no upper limit; otherwise stepping up stops at the cap.
                if (maxOffer != -1 && tradeControls.CounterOffer >= maxOffer)
                {
                    break;
                }
                ExecuteOfferUpdate(true);
                // The wait ends early when the button is released, so letting go stops the repeat
                // at once.
                yield return new WaitWhile(() => incrementOfferButton && Time.time - lastLoopTime < GetSecondsToWait(i + 1));
            }
            // Held at the limit, it waits for the release: a WaitUntil already met does not wait a frame.
            yield return new WaitWhile(() => incrementOfferButton);
        }
    }

    /// <summary>
    /// IE for the decrement counter button
    /// </summary>
    private IEnumerator IEDecrementButton()
    {
        while (true)
        {
            yield return new WaitUntil(() => buttonsActive && decrementOfferButton);
            for (int i = 1; decrementOfferButton; i++)
            {
                float lastLoopTime = Time.time;
                // Stepping down stops once the offer reaches zero, though the last step can take
                // it below zero.
                if (tradeControls.CounterOffer <= 0)
                {
                    break;
                }
                ExecuteOfferUpdate(false);
                yield return new WaitWhile(() => decrementOfferButton && Time.time - lastLoopTime < GetSecondsToWait(i + 1));
            }
            yield return new WaitWhile(() => decrementOfferButton);
        }
    }

    /// <summary>
    /// Increase or decrease the counter offer by this.priceGap
    /// </summary>
    private void ExecuteOfferUpdate(bool increment)
    {
        sfx.clip = regulatorButton;
        Utils.PlayEffectAudioSource(sfx);
        tradeControls.CounterOffer = increment ? tradeControls.CounterOffer + priceGap : tradeControls.CounterOffer - priceGap;
        // The step size is worked out again after every change, so it follows the price range as
        // the offer moves.
        priceGap = Utils.GetCounterOfferIncrement(tradeControls.CounterOffer);
        displayText.text = Utils.GetLocalizedStringForNumber(tradeControls.CounterOffer);
        inputText.text = tradeControls.CounterOffer.ToString();
    }

    /// <summary>
    /// Seconds to wait from a button pushed to the next increase/decrease
    /// </summary>
    private float GetSecondsToWait(int loopNumber)
    {
        // Repeats get faster the longer the button is held: 0.3s for steps 2 and 3, 0.2s up to
        // step 6, 0.1s up to step 12, then 0.05s.
        if (loopNumber <= 3)
        {
            return 0.3f;
        }
        else if (loopNumber <= 6)
        {
            return 0.2f;
        }
        else if (loopNumber <= 12)
        {
            return 0.1f;
        }
        else
        {
            return 0.05f;
        }
    }

    public void OnValueChanged()
    {
        try
        {
            if (String.IsNullOrEmpty(inputText.text))
            {
                displayText.text = "";
                return;
            }
            // Text that cannot be parsed, such as a value too large for an int, is logged and the
            // field is cleared.
            int value = int.Parse(inputText.text);
            displayText.text = Utils.GetLocalizedStringForNumber(value);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            inputText.text = "";
        }
    }

    public void OnEndEdit()
    {
        try
        {
            // An empty field puts back the number that was shown before editing.
            if (String.IsNullOrEmpty(inputText.text))
            {
                SetOfferValue(startingDisplayedNumber);
                return;
            }
            int value = int.Parse(inputText.text);
            // The first visible customer decides which way the typed price is rounded: buyers and
            // sellers round differently.
            bool customerIsBuying = NPCQueue.Instance.VisibleCustomerQueue.ElementAt(0).Info.Npc.Type != NPCType.SELLER;
            priceGap = Utils.GetCounterOfferIncrement(value);
            value = Utils.GetPriceRoundedByIncrement(value, priceGap, customerIsBuying);
            SetOfferValue(value);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private void SetOfferValue(int value)
    {
        displayText.text = Utils.GetLocalizedStringForNumber(value);
        inputText.text = value.ToString();
        tradeControls.CounterOffer = value;
        // Moves focus away from the input field so the keyboard closes.
        inputText.FindSelectableOnLeft().Select();
    }

    /// <summary>
    /// Button to decrement the counter offer
    /// </summary>
    public bool DecrementOfferButton { get => decrementOfferButton; set => decrementOfferButton = value; }
    /// <summary>
    /// Button to increment the counter offer
    /// </summary>
    public bool IncrementOfferButton { get => incrementOfferButton; set => incrementOfferButton = value; }
    /// <summary>
    /// If the buttons make sense now or not
    /// </summary>
    public bool ButtonsActive { get => buttonsActive; set => buttonsActive = value; }
    /// <summary>
    /// The number that should be displayed when the client closes the keyboard overlay without entering any number
    /// </summary>
    public int StartingDisplayedNumber { get => startingDisplayedNumber; set => startingDisplayedNumber = value; }
}
