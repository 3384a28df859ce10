/*
 * Validates the encounter data at scene start, when go is set, logging an error for each problem
 * found rather than stopping. It walks every encounter's dialogues and choices. It checks that
 * their localization keys resolve, that choice links stay inside the encounter, and that choice
 * button orders have no gap. Each encounter must also have exactly one start dialogue. It then
 * checks the outcome texts the player can see and logs the elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EncounterDatabaseTest : MonoBehaviour
{
    /// <summary>
    /// Must be ticked on the component for Start to run any check; when false, the scene starts
    /// without touching the database.
    /// </summary>
    public bool go;
    /// <summary>
    /// A lookup counts as failed when the localization service returns text beginning with this
    /// prefix; StartsWith ignores the rest of the text.
    /// </summary>
    private const string STARTING_STRING_FOR_LOCALIZATION_ERROR = "[ERROR KEY";

    void Start()
    {
        if (!go) return;

        int startTime = Environment.TickCount;

        foreach (Encounter encounter in DatabaseManager.Instance.GetDataService().FindAllEncounter())
        {
            // Collects the dialogues flagged IsStart; each encounter must end with exactly one
            // entry.
            List<int> startingDialogueIds = new List<int>();

            foreach (Dialogue dialogue in encounter.DialogueMap.Values)
            {
                string text = MonoSingleton<Localization.LocalizationService>.Instance.GetTextByKey(dialogue.BaloonTextKey);
                if (text.StartsWith(STARTING_STRING_FOR_LOCALIZATION_ERROR))
                {
                    Debug.LogError("Localization key " + dialogue.BaloonTextKey + " error in Dialogue id " + dialogue.Id);
                }

                if (dialogue.IsStart) startingDialogueIds.Add(dialogue.Id);

                List<int> buttonsWithTextPresent = new List<int>();

                foreach (DialogueChoice choice in dialogue.ChoiceList)
                {
                    // An empty or null text key is accepted only for choices whose condition is
                    // HAS_BRAINWASHER_POWER; any other choice gets an error and the lookup is
                    // skipped.
                    if (string.IsNullOrEmpty(choice.TextKey))
                    {
                        if (choice.ConditionKey != DialogueChoiceConditionKey.HAS_BRAINWASHER_POWER)
                        {
                            Debug.LogError("Localization key empty in Dialogue id " + dialogue.Id + " and choice id " + choice.Id);
                        }
                    }
                    else
                    {
                        string textToCheck = MonoSingleton<Localization.LocalizationService>.Instance.GetTextByKey(choice.TextKey);

                        if (textToCheck.StartsWith(STARTING_STRING_FOR_LOCALIZATION_ERROR))
                        {
                            Debug.LogError("Localization key " + choice.TextKey + " error in Dialogue id " + dialogue.Id + " and choice id " + choice.Id);
                        }
                    }

                    // -1 marks a choice with no follow-up dialogue; any other id must resolve
                    // through GetDialogue in this same encounter, otherwise the link is reported.
                    if (choice.NextDialogueId != -1)
                    {
                        Dialogue nextDialogue = encounter.GetDialogue(choice.NextDialogueId);
                        if (nextDialogue == null)
                        {
                            Debug.LogError("DialogueChoice has nexDialogueId " + choice.NextDialogueId + " not present in encounter id " + encounter.Id);
                        }
                    }

                    if (!buttonsWithTextPresent.Contains(choice.ButtonOrder)) buttonsWithTextPresent.Add(choice.ButtonOrder);
                }

                // A dialogue with no choices also triggers this error, because the set of button
                // orders is then empty.
                if (!buttonsWithTextPresent.Contains(0))
                {
                    Debug.LogError("Dialogue " + dialogue.Id + " has choices without buttonOrder 0");
                }

                // Order 2 without order 1 is a gap; for example, orders {0, 2} are reported, while
                // {0, 1} and {0} are not.
                if (!buttonsWithTextPresent.Contains(1) && buttonsWithTextPresent.Contains(2))
                {
                    Debug.LogError("Dialogue " + dialogue.Id + " has choices with buttonOrder 2 but not 1");
                }
            }

            if (startingDialogueIds.Count == 0)
            {
                Debug.LogError("No starting dialogue in encounter id " + encounter.Id);
            }
            else if (startingDialogueIds.Count > 1)
            {
                Debug.LogError("More than one starting dialogue in encounter id " + encounter.Id);
            }
        }

        // Outcomes not visible to the player are skipped, so their texts are never checked.
        foreach (EncounterOutcome outcome in Enum.GetValues(typeof(EncounterOutcome)))
        {
            if (outcome.IsVisibleToPlayer() && TextManager.OutcomeTitle(outcome).StartsWith(STARTING_STRING_FOR_LOCALIZATION_ERROR))
            {
                Debug.LogError("Localization key title error for EncounterOutcome " + outcome);
            }

            if (outcome.IsVisibleToPlayer() && TextManager.OutcomeDescription(outcome).StartsWith(STARTING_STRING_FOR_LOCALIZATION_ERROR))
            {
                Debug.LogError("Localization key desc error for EncounterOutcome " + outcome);
            }
        }

        Debug.Log("Total time in ms: " + (Environment.TickCount - startTime));
    }
}
