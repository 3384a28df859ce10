/*
 * Drives the PC skill panel. Start fills four skill labels with the PC's value plus the shop's NPC
 * passive bonus and then sets up the increment buttons. A button click opens a confirm window
 * prefab for the chosen skill. ExecuteSkillIncrement pays the price for the skill's current value
 * and raises the skill by one. It then rewrites that skill's label, refreshes the level slider and
 * the buttons, and shows a popup. ButtonsUpdate reads the MainGameDirector animator's "MainGame"
 * bool: while it is true every button is locked, otherwise each button shows its price or a
 * max-level text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/*
 * Class that controls all the PC skills and their interactions in 
 * CharacterDetailsPC window (MainGame) and CharacterCustomizationScene
 */
public class PCSkillsManager : MonoBehaviour {

    [SerializeField]
    private GameObject skillIncrementConfirmWindowPrefab = null;

    /*
     * #MARK: Skill's text fields
     */
    [SerializeField]
    private GameObject competenceValue = null;
    [SerializeField]
    private GameObject charismaValue = null;
    [SerializeField]
    private GameObject insightValue = null;
    [SerializeField]
    private GameObject luckValue = null;
    

    [SerializeField]
    private GameObject competenceButton = null;

    [SerializeField]
    private GameObject charismaButton = null;

    [SerializeField]
    private GameObject insightButton = null;

    [SerializeField]
    private GameObject luckButton = null;

    private bool buttonPressed = false;
  

    /* Start is called before the first frame update */
    void Start()
    {
        
        // Each label reads "value (+bonus)". For example, Competence 3 with a passive bonus of 2
        // shows "3 (+2)". ExecuteSkillIncrement later rewrites a single label in the same format.
        competenceValue.GetComponent<Text>().text = GameManager.Instance.Game.Pc.Competence + " (+" + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(PCSkill.COMPETENCE) + ")";
        charismaValue.GetComponent<Text>().text = GameManager.Instance.Game.Pc.Charisma + " (+" + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(PCSkill.CHARISMA) + ")";
        insightValue.GetComponent<Text>().text = GameManager.Instance.Game.Pc.Insight + " (+" + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(PCSkill.INSIGHT) + ")";
        luckValue.GetComponent<Text>().text = GameManager.Instance.Game.Pc.Luck + " (+" + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(PCSkill.LUCK) + ")";

        // Runs after the labels are filled so the button texts and interactable states match the
        // skill values and cash at scene start.
        ButtonsUpdate();

    }


    /// <summary>
    /// The skill arrives as a description string and is turned into a PCSkill by
    /// getPCSkillFromDescription before it is handed to the confirm window, so the string must
    /// match a known skill description.
    /// </summary>
    public void ButtonPressed(string skill) {

        if (!buttonPressed)
        {
            buttonPressed = true;
            GameObject skillIncrementConfirmWindow = Instantiate(skillIncrementConfirmWindowPrefab);
            skillIncrementConfirmWindow.GetComponent<ConfirmSkillIncrementWindowCanvas>().Initialize(PCSkillMethods.getPCSkillFromDescription(skill));
            buttonPressed = false;           
        }
       
    }

    public void ExecuteSkillIncrement(PCSkill pcSkill) {
        // The price comes from the skill value before the increment, so paying has to happen
        // first. Incrementing first would charge the price for the next level.
        GameManager.Instance.Game.Pay(PCManager.Instance.GetSkillIncrementPrice(GameManager.Instance.Game.Pc.GetPCSkillValue(pcSkill)));
        // IncrementSkillByOne returns whether the PC gained a level, and that flag is passed to
        // the popup at the end.
        bool levelUp = PCManager.Instance.IncrementSkillByOne(pcSkill);
        // The label is found by a tag equal to the upper-cased skill description, so each label
        // object's tag must match that text exactly.
        GameObject.FindGameObjectWithTag(PCSkillMethods.getDescription(pcSkill).ToUpper()).GetComponent<Text>().text = GameManager.Instance.Game.Pc.GetPCSkillValue(pcSkill) + " (+" + GameManager.Instance.Game.Shop.ReturnNPCPassiveBonus(pcSkill) + ")";
        // Refreshes the level slider of the PCInfo under the "ElementPosition1" object, since a
        // skill increment can change the PC's level.
        GameObject.Find("ElementPosition1").transform.GetComponentInChildren<PCInfo>().SetCurrentLevelSlider();        
        // Cash and the incremented skill's price have both changed, so every button's text and
        // affordability is recomputed.
        ButtonsUpdate();
        PrintOnPopupWindow(TextManager.CongratsTitle(), TextManager.SkillIncrementSuccess(PCSkillMethods.getLocalizedDescription(pcSkill)), levelUp);
    }

    private void ButtonsUpdate()
    {
        // While the animator's "MainGame" bool is true, all four buttons are disabled and show the
        // "available in start day" text instead of a price.
        if (MainGameDirector.Instance.gameObject.GetComponent<Animator>().GetBool("MainGame") == true)
        {
            competenceButton.GetComponent<Button>().interactable = false;
            charismaButton.GetComponent<Button>().interactable = false;
            insightButton.GetComponent<Button>().interactable = false;
            luckButton.GetComponent<Button>().interactable = false;

            competenceButton.transform.GetComponentInChildren<Text>().text = TextManager.AvailableInStartDay();
            charismaButton.transform.GetComponentInChildren<Text>().text = TextManager.AvailableInStartDay();
            insightButton.transform.GetComponentInChildren<Text>().text = TextManager.AvailableInStartDay();
            luckButton.transform.GetComponentInChildren<Text>().text = TextManager.AvailableInStartDay();
        }
        else { 
        
            // Each price is based on the skill's current value. A price of -1 means the skill
            // cannot be raised any further.
            int competenceIncPrice = PCManager.Instance.GetSkillIncrementPrice(GameManager.Instance.Game.Pc.Competence);
            int charismaIncPrice = PCManager.Instance.GetSkillIncrementPrice(GameManager.Instance.Game.Pc.Charisma);
            int insightIncPrice = PCManager.Instance.GetSkillIncrementPrice(GameManager.Instance.Game.Pc.Insight);
            int luckIncPrice = PCManager.Instance.GetSkillIncrementPrice(GameManager.Instance.Game.Pc.Luck);

            string buttonText = TextManager.PCSkillIncrementButtonPrefix();

            // When the price is -1, the button shows the max-level text and stays disabled
            // whatever the cash is.
            if (competenceIncPrice == -1)
            {
                competenceButton.transform.GetComponentInChildren<Text>().text = TextManager.MaxPCSkillLevelReached();
                competenceButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                // Otherwise the button shows the prefix plus the localized price and is enabled
                // only when CheckMoney passes. The same pattern repeats for the other three
                // skills.
                competenceButton.transform.GetComponentInChildren<Text>().text = buttonText + Utils.GetLocalizedStringForNumber(competenceIncPrice);
                competenceButton.GetComponent<Button>().interactable = CheckMoney(competenceIncPrice);
            }

            if (charismaIncPrice == -1)
            {
                charismaButton.transform.GetComponentInChildren<Text>().text = TextManager.MaxPCSkillLevelReached();
                charismaButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                charismaButton.transform.GetComponentInChildren<Text>().text = buttonText + Utils.GetLocalizedStringForNumber(charismaIncPrice);
                charismaButton.GetComponent<Button>().interactable = CheckMoney(charismaIncPrice);
            }

            if (insightIncPrice == -1)
            {
                insightButton.transform.GetComponentInChildren<Text>().text = TextManager.MaxPCSkillLevelReached();
                insightButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                insightButton.transform.GetComponentInChildren<Text>().text = buttonText + Utils.GetLocalizedStringForNumber(insightIncPrice);
                insightButton.GetComponent<Button>().interactable = CheckMoney(insightIncPrice);
            }

            if (luckIncPrice == -1)
            {
                luckButton.transform.GetComponentInChildren<Text>().text = TextManager.MaxPCSkillLevelReached();
                luckButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                luckButton.transform.GetComponentInChildren<Text>().text = buttonText + Utils.GetLocalizedStringForNumber(luckIncPrice);
                luckButton.GetComponent<Button>().interactable = CheckMoney(luckIncPrice);
            }
        }       
    }

    private void PrintOnCharDetailsWindow(string title, string description) {
        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        genericWindow.GetComponent<GenericWindow>().PrintOnWindow(title,description,false,false);
    }

    /// <summary>
    /// A price equal to the cash counts as affordable. For example, price 100 with cash 100 returns
    /// true, while price 101 returns false.
    /// </summary>
    private bool CheckMoney(int price) {
        if (price <= GameManager.Instance.Game.Cash)
        {
            return true;
        }
        else {
            return false;
        }   
    }

    /// <summary>
    /// levelUp is forwarded as the last PrintOnWindow argument, where PrintOnCharDetailsWindow
    /// always passes false.
    /// </summary>
    private void PrintOnPopupWindow(string title, string description, bool levelUp) {

        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        genericWindow.GetComponent<GenericWindow>().PrintOnWindow(title, description,false,levelUp);
    }
}
