using System;
using UnityEngine;

public static class PCSkillMethods
{
    /// <summary>
    /// The skill's fixed lower-case name ("charisma", "competence", "insight", "luck"). The scenes
    /// use it: UI events pass it as a string, the skill objects are named after it with the first
    /// letter in upper case and the skill labels are tagged with it in upper case.
    /// </summary>
    public static string getDescription(this PCSkill pcSkill)
    {
        switch (pcSkill)
        {
            case PCSkill.CHARISMA:
                return "charisma";
            case PCSkill.COMPETENCE:
                return "competence";
            case PCSkill.INSIGHT:
                return "insight";
            case PCSkill.LUCK:
                return "luck";
            default:
                throw new UnityException("PCSkill " + pcSkill + " has no description");
        }
    }

    /// <summary>
    /// The skill's name in the current language, in lower case as it sits inside sentences, e.g.
    /// "charisma".
    /// </summary>
    public static string getLocalizedDescription(this PCSkill pcSkill)
    {
        return Localization.LocalizationService.Instance.GetTextByKey("pcSkillName_" + pcSkill.ToString());
    }

    /// <summary>
    /// The skill whose description (see getDescription) matches the text, ignoring case and
    /// surrounding spaces, so "Charisma" and "CHARISMA" work as well; anything else throws.
    /// </summary>
    public static PCSkill getPCSkillFromDescription(string description)
    {
        if (!string.IsNullOrEmpty(description))
        {
            foreach (PCSkill pcSkill in Enum.GetValues(typeof(PCSkill)))
            {
                if (string.Equals(getDescription(pcSkill), description.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return pcSkill;
                }
            }
        }

        Debug.LogError("Cannot parse PCSkill " + description);
        throw new UnityException("Cannot parse PCSkill " + description);
    }
}
