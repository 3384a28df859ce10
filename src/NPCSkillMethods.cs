using System;
using UnityEngine;

public static class NPCSkillMethods
{
    /// <summary>
    /// Parses the trait's enum name as the help buttons pass it ("GREED", "Greed", ...), ignoring
    /// case; null, empty or unknown text is logged and throws.
    /// </summary>
    public static NPCSkill getNPCSkill(string npcSkillString)
    {
        NPCSkill npcSkill;
        if (!string.IsNullOrEmpty(npcSkillString)
            && Enum.TryParse(npcSkillString.Trim(), true, out npcSkill)
            && Enum.IsDefined(typeof(NPCSkill), npcSkill))
        {
            return npcSkill;
        }

        Debug.LogError("Cannot parse NPCSkill " + npcSkillString);
        throw new UnityException("Cannot parse NPCSkill " + npcSkillString);
    }
}
