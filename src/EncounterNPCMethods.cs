/*
 * Converts text into EncounterNPC values and builds the NPC description for a recurring encounter
 * character. GetEncounterNPC is strict and throws on null, empty or unknown names.
 * getNPCAssetInfo, an extension on the enum, creates a fresh NPC and Generality on every call and
 * fills per-character traits from a fixed table.
 */
using System;
using UnityEngine;

public static class EncounterNPCMethods
{
    /// <summary>
    /// Null or empty text skips the parse and ends at the final UnityException. A parse failure is
    /// logged first and then rethrown.
    /// </summary>
    public static EncounterNPC GetEncounterNPC(string encounterNPC)
    {
        try
        {
            if (!string.IsNullOrEmpty(encounterNPC))
            {
                return (EncounterNPC)Enum.Parse(typeof(EncounterNPC), encounterNPC);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EncounterNPC " + e.Message);
            throw e;
        }

        throw new UnityException("Cannot parse EncounterNPC " + encounterNPC);
    }

    /// <summary>
    /// The shared setup runs before the switch, so every returned NPC has a Generality with Id -1,
    /// a name from TextManager, type RECURRENT and the given EncounterNPC. Any value not listed in
    /// the switch returns null, even after this setup, so callers must handle null.
    /// </summary>
    public static NPCAssetInfo getNPCAssetInfo(this EncounterNPC encounterNpc)
    {
        NPC npc = new NPC();
        Generality generality = new Generality();
        generality.Id = -1;
        generality.Name = TextManager.GetEncounterNPCName(encounterNpc);
        npc.Generality = generality;
        npc.Type = NPCType.RECURRENT;
        npc.EncounterNPC = encounterNpc;

        // Every listed case is male and not Impatient and returns NPCAssetInfo(npc, true, false).
        // Only RANDAL and MRSUCCESS are Collectors. Greed runs from -2 (MEXICAN_GUY) to 3
        // (MAFIA_BOSS), and Competence from -2 (MAFIA_GUY) to 3 (SPECIAL_AGENT).
        switch (encounterNpc)
        {
            case EncounterNPC.MAFIA_GUY:
                npc.Generality.Sex = Sex.M;
                npc.Greed = -1;
                npc.Competence = -2;
                npc.Impatient = false;
                npc.Collector = false;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.MAFIA_BOSS:
                npc.Generality.Sex = Sex.M;
                npc.Greed = 3;
                npc.Competence = 2;
                npc.Impatient = false;
                npc.Collector = false;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.MEXICAN_GUY:
                npc.Generality.Sex = Sex.M;
                npc.Greed = -2;
                npc.Competence = -1;
                npc.Impatient = false;
                npc.Collector = false;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.POLICEMAN:
                npc.Generality.Sex = Sex.M;
                npc.Greed = 2;
                npc.Competence = 0;
                npc.Impatient = false;
                npc.Collector = false;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.SPECIAL_AGENT:
                npc.Generality.Sex = Sex.M;
                npc.Greed = 0;
                npc.Competence = 3;
                npc.Impatient = false;
                npc.Collector = false;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.RANDAL:
                npc.Generality.Sex = Sex.M;
                npc.Greed = 2;
                npc.Competence = 2;
                npc.Impatient = false;
                npc.Collector = true;
                return new NPCAssetInfo(npc, true, false);
            case EncounterNPC.MRSUCCESS:
                npc.Generality.Sex = Sex.M;
                npc.Greed = 0;
                npc.Competence = 0;
                npc.Impatient = false;
                npc.Collector = true;
                return new NPCAssetInfo(npc, true, false);
            default: return null;
        }
    }

}
