/*
 * Asks the player to confirm raising one skill. Initialize stores the skill and fills in the title
 * and description. OkButton closes the window and hands the skill to the PCSkillsManager in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmSkillIncrementWindowCanvas : MonoBehaviour {

    private PCSkill skill;

    public void Initialize(PCSkill pcSkill)
    {
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>());

        this.skill = pcSkill;

        transform.Find("GenericWindow/Title").GetComponent<Text>().text = TextManager.ConfirmSkillIncrementTitle();
        transform.Find("GenericWindow/Description").GetComponent<Text>().text = TextManager.ConfirmSkillIncrementDescription(pcSkill);
    }

    public void OkButton()
    {
        // Unity's Destroy takes effect at the end of the frame, so the call below still runs.
        GameObject.Destroy(this.gameObject);
        FindObjectOfType<PCSkillsManager>().ExecuteSkillIncrement(this.skill);
    }
}
