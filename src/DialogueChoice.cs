using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One answer the player can give to a Dialogue, shown on the button at ButtonOrder. The choice is
/// offered only when its condition holds (ConditionKey with ConditionValue as raw text), applies
/// EffectKey with EffectValue, and leads to NextDialogueId, or ends the encounter when that is -1.
/// </summary>
[Serializable]
public class DialogueChoice
{
    [SerializeField]    private int id;
    [SerializeField]    private int dialogueId;
    [SerializeField]    private int buttonOrder;
    [SerializeField]    private string textKey;
    [SerializeField]    private DialogueChoiceConditionKey conditionKey;
    [SerializeField]    private string conditionValue;
    [SerializeField]    private DialogueChoiceEffectKey effectKey;
    [SerializeField]    private string effectValue;
    [SerializeField]    private int nextDialogueId = -1;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public int DialogueId { get => dialogueId; set => dialogueId = value; }
    public int ButtonOrder { get => buttonOrder; set => buttonOrder = value; }
    public string TextKey { get => textKey; set => textKey = value; }
    public DialogueChoiceConditionKey ConditionKey { get => conditionKey; set => conditionKey = value; }
    public string ConditionValue { get => conditionValue; set => conditionValue = value; }
    public DialogueChoiceEffectKey EffectKey { get => effectKey; set => effectKey = value; }
    public string EffectValue { get => effectValue; set => effectValue = value; }
    public int NextDialogueId { get => nextDialogueId; set => nextDialogueId = value; }

    public override string ToString()
    {
        return string.Format("[DialogueChoice: Id={0}, DialogueId={1}, ButtonOrder={2}, TextKey={3}, ConditionKey={4}, ConditionValue={5}, EffectKey={6}, EffectValue={7}, NextDialogueId={8}]",
                            id, dialogueId, buttonOrder, textKey, conditionKey, conditionValue, effectKey, effectValue, nextDialogueId);
    }
}
