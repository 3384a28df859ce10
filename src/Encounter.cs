/*
 * Holds one encounter as a SQLite row. The scalar properties map to columns keyed by Id. The
 * condition and dialogue dictionaries are marked Ignore, so the ORM skips them and they hold only
 * what is put into them in memory. Callers enter an encounter through GetStartingDialogue and then
 * move between dialogues by id with GetDialogue.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;
using System;

[Serializable]
public class Encounter
{
    [SerializeField]    private int id;
    [SerializeField]    private string description;
    [SerializeField]    private bool hasPriority;
    [SerializeField]    private int frequency;
    [SerializeField]    private EncounterNPC npcKey;
    [SerializeField]    private string itemKey;
    [SerializeField]    private Dictionary<EncounterConditionKey, string> conditionMap = new Dictionary<EncounterConditionKey, string>();
    [SerializeField]    private Dictionary<int, Dialogue> dialogueMap = new Dictionary<int, Dialogue>();


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public string Description { get => description; set => description = value; }
    public bool HasPriority { get => hasPriority; set => hasPriority = value; }
    public int Frequency { get => frequency; set => frequency = value; }
    public EncounterNPC NpcKey { get => npcKey; set => npcKey = value; }
    public string ItemKey { get => itemKey; set => itemKey = value; }

    /// <summary>
    /// Ignore keeps this map out of the table mapping. Only a getter is exposed, so entries are
    /// added to the existing dictionary instance rather than by replacing it.
    /// </summary>
    [Ignore]
    public Dictionary<EncounterConditionKey, string> ConditionMap { get => conditionMap; }
    [Ignore]
    public Dictionary<int, Dialogue> DialogueMap { get => dialogueMap; }

    /// <summary>
    /// Returns the first dialogue flagged IsStart in dictionary enumeration order, so if several
    /// are flagged the one returned is not defined by their ids. An empty map or no flagged
    /// dialogue reaches the exception.
    /// </summary>
    public Dialogue GetStartingDialogue()
    {
        foreach (Dialogue dialogue in dialogueMap.Values)
        {
            if (dialogue.IsStart)
            {
                return dialogue;
            }
        }
        throw new Exception("No starting dialogue available for encounter id " + id);
    }

    /// <summary>
    /// An unknown id gives null instead of throwing, so callers must check the result before using
    /// it.
    /// </summary>
    public Dialogue GetDialogue(int id)
    {
        if (dialogueMap.ContainsKey(id))
        {
            return dialogueMap[id];
        }
        return null;
    }

    public override string ToString()
    {
        return string.Format("[Encounter: Id={0}, Description={1}, HasPriority={2}, Frequency={3}, NpcKey={4}, ItemKey={5}, ConditionMap={6}, DialogueMap={7}]", 
                            id, description, hasPriority, frequency, npcKey, itemKey, Utils.DictionaryToString(conditionMap), Utils.DictionaryToString(dialogueMap));
    }

}
