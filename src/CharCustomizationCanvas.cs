/*
 * Handles the character-creation screen. Each characteristic has a slider found through its
 * capitalized name. IncrementChar and DecrementChar move that slider by one, move a point between
 * it and a shared pool, and write the new value into PCManager. StartGame checks the nickname and
 * that the pool is empty, then sets the nickname, prepares the shop, applies any special nickname
 * bonus and loads the main game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharCustomizationCanvas : MonoBehaviour {

    private AudioSource sfx;
    [SerializeField] private AudioClip startSound;
    [SerializeField] private AudioClip errorSound;
    [SerializeField] private AudioClip ticSound;

    /// <summary>
    /// The pool starts at AVAILABLE_STARTING_POINTS and must reach exactly 0 before StartGame goes
    /// ahead.
    /// </summary>
    private int pointsLeft = PCManager.AVAILABLE_STARTING_POINTS;
    /// <summary>
    /// Guards StartGame against repeated presses. It is reset to false on each failed check so the
    /// player can try again.
    /// </summary>
    private bool buttonPressed;

    private void Start()
    {
        this.sfx = GetComponent<AudioSource>();
        SetPointsLeftText();
    }

    public void IncrementChar(string caratteristica)
    {
        // The raw name goes through TextManager.ToUpperCaseFirstLetter to find the GameObject
        // whose child Slider holds the value. The same raw name is mapped to a PCSkill for
        // PCManager.
        Slider slider = GameObject.Find(TextManager.ToUpperCaseFirstLetter(caratteristica)).GetComponentInChildren<Slider>();
        int currentValue = Mathf.RoundToInt(slider.value);
        // The slider value is rounded before comparing. An empty pool, or a skill already at
        // MAXIMUM_STARTING_POINTS_IN_SKILL, leaves everything unchanged and plays no sound.
        if (pointsLeft >= 1 && currentValue < PCManager.MAXIMUM_STARTING_POINTS_IN_SKILL)
        {
            slider.value += 1;
            pointsLeft--;

            Utils.PlayEffectAudioSource(this.sfx, this.ticSound);
            SetPointsLeftText();
            PCManager.Instance.SetSkill(PCSkillMethods.getPCSkillFromDescription(caratteristica), Mathf.RoundToInt(slider.value));
        }
    }

    public void DecrementChar(string caratteristica)
    {
        Slider slider = GameObject.Find (TextManager.ToUpperCaseFirstLetter(caratteristica)).GetComponentInChildren<Slider>();
        // The slider stops at 0, and each step down returns one point to the pool.
        if (Mathf.RoundToInt(slider.value) >= 1)
        {
            slider.value -= 1;
            pointsLeft++;

            Utils.PlayEffectAudioSource(this.sfx, this.ticSound);
            SetPointsLeftText();
            PCManager.Instance.SetSkill(PCSkillMethods.getPCSkillFromDescription(caratteristica), Mathf.RoundToInt(slider.value));
        }
    }

    private void PrintOnCharDetailsWindow(string title, string description)
    {
        GameObject window = GameObject.Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        window.GetComponent<GenericWindow>().PrintOnWindow(title, description, false, false);
    }

    private void SetPointsLeftText()
    {
        GameObject.Find("PointsLeft").GetComponent<Text>().text = this.pointsLeft.ToString() + " / " + PCManager.AVAILABLE_STARTING_POINTS;
    }

    public void StartGame()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            string nickname = GameObject.Find("Nickname/Text").GetComponent<Text>().text;

            if (string.IsNullOrEmpty(nickname))
            {
                Utils.PlayEffectAudioSource(this.sfx, this.errorSound);
                this.PrintOnCharDetailsWindow(TextManager.Warning(), TextManager.PleaseFillInfo());
                buttonPressed = false;
                return;
            }

            if (this.pointsLeft != 0)
            {
                Utils.PlayEffectAudioSource(this.sfx, this.errorSound);
                this.PrintOnCharDetailsWindow(TextManager.Warning(), TextManager.StillPointsToAssign());
                buttonPressed = false;
                return;
            }
            else
            {
                Utils.PlayEffectAudioSource(this.sfx, this.startSound);
                PCManager.Instance.SetNickName(nickname);
                ShopManager.Instance.InitializeForNewGame();

                // The check is made on the upper-cased nickname, so letter case doesn't matter.
                // The first match sets cash to 50,000,000. The second sets cash to 10,000,000,
                // puts four skills at 7, loads base shop 7 and adds 100 reputation.
                if ("IDDQD".Equals(nickname.ToUpper()))
                {
                    GameManager.Instance.Game.InitializeCash(50000000);
                }
                else if ("IDKFA".Equals(nickname.ToUpper()))
                {
                    GameManager.Instance.Game.InitializeCash(10000000);
                    PCManager.Instance.SetSkill(PCSkill.CHARISMA, 7);
                    PCManager.Instance.SetSkill(PCSkill.COMPETENCE, 7);
                    PCManager.Instance.SetSkill(PCSkill.INSIGHT, 7);
                    PCManager.Instance.SetSkill(PCSkill.LUCK, 7);
                    ShopManager.Instance.UpdateShop(DatabaseManager.Instance.GetDataService().FindBaseShop(7));
                    GameManager.Instance.ChangeReputation(100);
                }

                // This runs only after both checks pass. buttonPressed stays true, so further
                // presses are ignored while the scene loads.
                LevelManager.Instance.LoadLevel(LevelManager.SceneNames.CB_MainGame);
            }
        }
    }
}
