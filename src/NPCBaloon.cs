using UnityEngine;
using UnityEngine.UI;
using Localization;

/// <summary>
/// The speech balloon of the customer at the counter. It shows what the customer says and the
/// buttons of each phase: "let's see" during the presentation, "let's deal" and "no deal" once
/// the item has been looked at, the dialogue choices of a story character, and the scan controls.
/// The balloon pops in and out through its Animator (BaloonIn/BaloonOutBehaviour keep "IsIn"); each
/// button pops through its own Animator ("pop", with "IsIn" kept by the ButtonPop behaviours).
/// </summary>
public class NPCBaloon : MonoBehaviour
{
    private const int CHOICE_BUTTONS_NUMBER = 3;

    private const string ALREADY_SOLD_SPEECH_KEY = "baloonAlreadySold";
    private const string ALREADY_SOLD_DESCRIPTION_KEY = "tradeAlreadySoldDescription";

    private static NPCBaloon instance;

    [SerializeField] private Text speech = null;
    [SerializeField] private GameObject fakeStamp = null;

    [SerializeField] private Button letsSeeButton = null;
    [SerializeField] private Button letsDealButton = null;
    [SerializeField] private Button noDealButton = null;
    [SerializeField] private Button choiceButton0 = null;
    [SerializeField] private Button choiceButton1 = null;
    [SerializeField] private Button choiceButton2 = null;
    [SerializeField] private Button brainwashButton = null;

    [SerializeField] private Button scanNPCButton = null;
    [SerializeField] private Button scanItemButton = null;

    [SerializeField] private GameObject scanWindowPrefab = null;
    [SerializeField] private GameObject brainwashPrefab = null;

    private NPCAsset currentNPC;
    private bool isPresentationSpeech;
    private bool isNegotiationTime;

    /// <summary>
    /// The choices shown on the three dialogue buttons (by ButtonOrder) and on the brainwash
    /// button; null where no button is shown.
    /// </summary>
    private DialogueChoice[] shownChoices = new DialogueChoice[CHOICE_BUTTONS_NUMBER];
    private DialogueChoice brainwashChoice;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Found in the scene when asked before its own Awake has run (NPCQueue reads it in Awake).
    /// </summary>
    public static NPCBaloon Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<NPCBaloon>();
            }
            return instance;
        }
    }

    /// <summary>
    /// True from the customer's opening words until the first look at the item is closed.
    /// </summary>
    public bool IsPresentationSpeech
    {
        get { return isPresentationSpeech; }
        set { isPresentationSpeech = value; }
    }

    /// <summary>
    /// True once the player has chosen to deal with the customer at the counter.
    /// </summary>
    public bool IsNegotiationTime
    {
        get { return isNegotiationTime; }
    }

    #region Balloon

    public void PopIn()
    {
        Animator animator = GetComponent<Animator>();
        if (!animator.GetBool("IsIn"))
        {
            animator.SetTrigger("PopIn");
        }
    }

    public void PopOut()
    {
        Animator animator = GetComponent<Animator>();
        if (animator.GetBool("IsIn"))
        {
            animator.SetTrigger("PopOut");
        }
    }

    /// <summary>
    /// Writes what the customer says.
    /// </summary>
    public void Speak(string text)
    {
        speech.text = text;
    }

    /// <summary>
    /// The customer's first words. A buyer or seller says why they came and the player can look at
    /// the item; a story character starts the encounter's active dialogue.
    /// </summary>
    public void PresentationSpeech(NPCAsset npcAsset)
    {
        currentNPC = npcAsset;
        isNegotiationTime = false;
        fakeStamp.SetActive(false);
        ResetAllButtons();
        SetAllScanControls(false);

        if (npcAsset.Info.Npc.Type == NPCType.RECURRENT)
        {
            isPresentationSpeech = false;
            ShowDialogue(GameManager.Instance.Game.ActiveDialogueId);
            return;
        }

        isPresentationSpeech = true;
        Speak(npcAsset.Info.NpcStartingSpeech);
        ShowButton(letsSeeButton);
    }

    /// <summary>
    /// A buyer whose item is no longer in the shop: the customer says so and leaves.
    /// </summary>
    public void AlreadySold(NPC npc)
    {
        isPresentationSpeech = false;
        isNegotiationTime = false;
        ResetAllButtons();
        SetAllScanControls(false);
        Speak(LocalizationService.Instance.GetTextByKey(ALREADY_SOLD_SPEECH_KEY));
        NPCQueue.Instance.PrintOnEndTradeWindow(TextManager.OhNo(),
            string.Format(LocalizationService.Instance.GetTextByKey(ALREADY_SOLD_DESCRIPTION_KEY), npc.Generality.getFullName()));
    }

    #endregion

    #region Buttons

    /// <summary>
    /// Hides every button of the balloon; the scan controls are set apart by SetAllScanControls.
    /// </summary>
    public void ResetAllButtons()
    {
        HideButton(letsSeeButton);
        HideButton(letsDealButton);
        HideButton(noDealButton);
        HideButton(choiceButton0);
        HideButton(choiceButton1);
        HideButton(choiceButton2);
        HideButton(brainwashButton);
        shownChoices = new DialogueChoice[CHOICE_BUTTONS_NUMBER];
        brainwashChoice = null;
    }

    public void SetAllScanControls(bool active)
    {
        if (active)
        {
            ShowButton(scanNPCButton);
            ShowButton(scanItemButton);
        }
        else
        {
            HideButton(scanNPCButton);
            HideButton(scanItemButton);
        }
    }

    private void ShowButton(Button button)
    {
        button.gameObject.SetActive(true);
        button.interactable = true;
        Animator animator = button.GetComponent<Animator>();
        if (animator != null && !animator.GetBool("IsIn"))
        {
            animator.SetBool("pop", true);
        }
    }

    private void HideButton(Button button)
    {
        button.interactable = false;
        button.gameObject.SetActive(false);
    }

    private Button GetChoiceButton(int buttonOrder)
    {
        switch (buttonOrder)
        {
            case 0:
                return choiceButton0;
            case 1:
                return choiceButton1;
            case 2:
                return choiceButton2;
            default:
                return null;
        }
    }

    #endregion

    #region Let's see and deal

    /// <summary>
    /// Opens the scan window on the item of the given customer.
    /// </summary>
    public void ShowScanItem(NPCAsset npcAsset)
    {
        GameObject scanWindow = Instantiate(scanWindowPrefab);
        scanWindow.GetComponent<ScanWindowCanvas>().Initialize(npcAsset, true);
    }

    public void LetsSeeButton()
    {
        ShowScanItem(currentNPC);
    }

    /// <summary>
    /// After the item has been looked at: the player may deal or send the customer away. The stamp
    /// shows whether the player knows the item is a fake.
    /// </summary>
    public void ExitLetsSeeWindow(bool fakeRecognized)
    {
        fakeStamp.SetActive(fakeRecognized);
        ShowButton(letsDealButton);
        ShowButton(noDealButton);
    }

    /// <summary>
    /// Starts the negotiation. Buying needs a free place in the inventory. From here on, the
    /// saved queue no longer holds this customer, so a reload cannot bring them back.
    /// </summary>
    public void LetsDealButton()
    {
        if (currentNPC.Info.Npc.Type == NPCType.SELLER && ShopManager.Instance.IsInventoryFull())
        {
            NPCQueue.Instance.PrintOnEndTradeWindow(TextManager.OhNo(), TextManager.NotEnoughInventorySpace(), false);
            return;
        }

        isNegotiationTime = true;
        ResetAllButtons();
        NPCQueue.Instance.LetsDealEffectOnQueue();
        TradeManager.Instance.StartNegotiation();

        if (!OptionsService.IsTutorialTipHidden(TutorialTip.LETS_DEAL))
        {
            Instantiate(AssetBundleManager.Instance.GetTutorialWindow()).GetComponent<TutorialWindowCanvas>().Initialize(TutorialTip.LETS_DEAL, true);
        }
    }

    /// <summary>
    /// Sends the customer away without negotiating.
    /// </summary>
    public void NoDealButton()
    {
        ResetAllButtons();
        TradeManager.Instance.NoDealButton();
    }

    #endregion

    #region Encounter dialogue

    /// <summary>
    /// Shows a dialogue of the active encounter: its text, and one button for each choice whose
    /// condition holds (the first such choice for each ButtonOrder). A choice without text is the
    /// brainwash one and goes on the brainwash button. An unknown dialogue ends the encounter.
    /// </summary>
    private void ShowDialogue(int dialogueId)
    {
        Encounter encounter = DatabaseManager.Instance.GetDataService().FindEncounter(GameManager.Instance.Game.ActiveEncounterId);
        Dialogue dialogue = encounter != null ? encounter.GetDialogue(dialogueId) : null;
        if (dialogue == null)
        {
            Debug.LogError("Dialogue " + dialogueId + " not found for encounter " + GameManager.Instance.Game.ActiveEncounterId);
            EndEncounter();
            return;
        }

        ResetAllButtons();
        Speak(LocalizationService.Instance.GetTextByKey(dialogue.BaloonTextKey));

        foreach (DialogueChoice choice in dialogue.ChoiceList)
        {
            if (!EncounterService.IsDialogueChoiceConditionVerified(choice.ConditionKey, choice.ConditionValue))
            {
                continue;
            }

            if (string.IsNullOrEmpty(choice.TextKey))
            {
                if (brainwashChoice == null)
                {
                    brainwashChoice = choice;
                    ShowButton(brainwashButton);
                }
                continue;
            }

            Button button = GetChoiceButton(choice.ButtonOrder);
            if (button == null || shownChoices[choice.ButtonOrder] != null)
            {
                continue;
            }
            shownChoices[choice.ButtonOrder] = choice;
            // Shown first: an inactive button's label is not found.
            ShowButton(button);
            button.GetComponentInChildren<Text>().text = LocalizationService.Instance.GetTextByKey(choice.TextKey);
        }
    }

    public void ChoiceButton(int buttonOrder)
    {
        if (buttonOrder < 0 || buttonOrder >= CHOICE_BUTTONS_NUMBER || shownChoices[buttonOrder] == null)
        {
            return;
        }
        ChooseDialogueChoice(shownChoices[buttonOrder]);
    }

    public void BrainwashButton()
    {
        if (brainwashChoice == null)
        {
            return;
        }
        Instantiate(brainwashPrefab);
        ChooseDialogueChoice(brainwashChoice);
    }

    /// <summary>
    /// Applies the choice's effect, then goes on to the next dialogue; a choice with no next
    /// dialogue (-1) ends the encounter and the character leaves.
    /// </summary>
    private void ChooseDialogueChoice(DialogueChoice choice)
    {
        ResetAllButtons();
        EncounterService.ResolveDialogueEffect(choice.EffectKey, choice.EffectValue);

        if (choice.NextDialogueId == -1)
        {
            EndEncounter();
            return;
        }

        GameManager.Instance.SetActiveDialogue(choice.NextDialogueId);
        ShowDialogue(choice.NextDialogueId);
    }

    private void EndEncounter()
    {
        GameManager.Instance.ResetEncounterValues();
        NPCQueue.Instance.ExecuteNextPlease();
    }

    #endregion
}
