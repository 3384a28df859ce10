/*
 * Parses text into EncounterOutcome values and sorts outcomes into those the player may see and
 * those kept hidden. The parser throws a UnityException on every failure. The visibility check is
 * an explicit two-list switch with no fallback, so each outcome must be placed in one list or the
 * check throws.
 */
using System;
using UnityEngine;

public static class EncounterOutcomeMethods
{
    /// <summary>
    /// Parse exceptions are logged but not rethrown here. Control then falls through to the
    /// UnityException below, so callers see only UnityException, whether the input was null, empty
    /// or unparseable.
    /// </summary>
    public static EncounterOutcome GetEncounterOutcome(string encounterOutcomeString)
    {
        try
        {
            if (!string.IsNullOrEmpty(encounterOutcomeString))
            {
                return (EncounterOutcome)Enum.Parse(typeof(EncounterOutcome), encounterOutcomeString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EncounterOutcome " + e.Message);
        }

        throw new UnityException("Cannot parse EncounterOutcome " + encounterOutcomeString);
    }

    /// <summary>
    /// Game.GetVisibleEncounterOutcomeList filters the stored outcomes through this method. An
    /// outcome missing from both case lists therefore makes that listing throw as well.
    /// </summary>
    public static bool IsVisibleToPlayer(this EncounterOutcome encounterOutcome)
    {
        switch (encounterOutcome)
        {
            // Outcomes in this group return true. They include the police, boss and protection
            // results and every RANDAL level, prize and item outcome listed.
            case EncounterOutcome.POLICE1_OK:
            case EncounterOutcome.POLICE2_PAID:
            case EncounterOutcome.POLICE2_NOT_PAID:
            case EncounterOutcome.POLICE3_LAWYER:
            case EncounterOutcome.POLICE3_PAID:
            case EncounterOutcome.POLICE4_OK:
            case EncounterOutcome.POLICE_FAKE_AGREEMENT_OK:
            case EncounterOutcome.BOSS_NO_MORE_IN_JAIL:
            case EncounterOutcome.POLICE_BOSS_AGREEMENT_OK:
            case EncounterOutcome.MAFIA_FAKE_TRAFFIC_OK:
            case EncounterOutcome.FIGHT_DA_BOSS:
            case EncounterOutcome.POLICE_PROTECTION_OK:
            case EncounterOutcome.NO_MORE_MAFIA_PROTECTION:
            case EncounterOutcome.STOP_MAFIA_BY_POLICE:
            case EncounterOutcome.BOSS3_PAID:
            case EncounterOutcome.RANDAL_LEVEL2:
            case EncounterOutcome.RANDAL_LEVEL2_PRIZE:
            case EncounterOutcome.RANDAL_FAKE_RECON:
            case EncounterOutcome.RANDAL_FAKE_RECON_PRIZE:
            case EncounterOutcome.RANDAL_LEVEL4:
            case EncounterOutcome.RANDAL_LEVEL4_PRIZE:
            case EncounterOutcome.RANDAL_EPIC_ITEM:
            case EncounterOutcome.RANDAL_EPIC_ITEM_PRIZE:
            case EncounterOutcome.RANDAL_LEGENDARY_ITEM:
            case EncounterOutcome.RANDAL_LEGENDARY_ITEM_PRIZE:
            case EncounterOutcome.RANDAL_MYTHIC_ITEM:
            case EncounterOutcome.RANDAL_MYTHIC_ITEM_PRIZE:
            case EncounterOutcome.RANDAL_LEVEL6:
            case EncounterOutcome.RANDAL_LEVEL6_PRIZE:
            case EncounterOutcome.BOSS_IN_JAIL_DESCRIPTION:
            case EncounterOutcome.RANDAL_TURRETS_INSTALLED:
            case EncounterOutcome.RANDAL_TURRETS_NOT_INSTALLED:
            case EncounterOutcome.POLICE_PATROL_OK:
            case EncounterOutcome.POLICE_PATROL_REMOVED:
            case EncounterOutcome.RANDAL_LEVEL9:
            case EncounterOutcome.RANDAL_LEVEL9_PRIZE:
                return true;
            // Outcomes in this group return false. They include the mafia decision steps, the KO
            // variants listed here and the bare BOSS_IN_JAIL state. BOSS_IN_JAIL_DESCRIPTION is in
            // the visible group.
            case EncounterOutcome.POLICE_FAKE_AGREEMENT_KO:
            case EncounterOutcome.MAFIA1_OK:
            case EncounterOutcome.MAFIA_BOSS1:
            case EncounterOutcome.MAFIA_BOSS2:
            case EncounterOutcome.MAFIA_BOSS3:
            case EncounterOutcome.MAFIA_BOSS_FAKE:
            case EncounterOutcome.BOSS_IN_JAIL:
            case EncounterOutcome.POLICE_BOSS_AGREEMENT_KO:
            case EncounterOutcome.MAFIA_MAKE_DECISION_OK:
            case EncounterOutcome.MAFIA_MAKE_DECISION_KO:
            case EncounterOutcome.MAFIA_FAKE_TRAFFIC_KO:
            case EncounterOutcome.POLICE_PROTECTION_KO:
            case EncounterOutcome.RESPECTABLE_PRIZE_OK:
            case EncounterOutcome.RESPECTABLE_PRIZE_KO:
            case EncounterOutcome.POLICE_PATROL_KO:
            case EncounterOutcome.NO_MORE_POLICE_PATROL:
            case EncounterOutcome.POLICE_PATROL_NOT_REMOVED:
                return false;
            // There is no default visibility, so a new EncounterOutcome must be added to one of
            // the two lists above.
            default:
                throw new UnityException("Unknown visibility for EncounterOutcome " + encounterOutcome.ToString());
        }
    }

}
