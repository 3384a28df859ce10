using System.Collections.Generic;
using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One line a story character says in an encounter, by localization key. IsStart marks the line the
/// encounter opens with; the player's answers are filled into ChoiceList at load time, ordered by
/// ButtonOrder, and kept out of the table by [Ignore].
/// </summary>
[Serializable]
public class Dialogue
{
    [SerializeField]    private int id;
    [SerializeField]    private int encounterId;
    [SerializeField]    private string description;
    [SerializeField]    private bool isStart;
    [SerializeField]    private string baloonTextKey;
    [SerializeField]    private List<DialogueChoice> choiceList = new List<DialogueChoice>();


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public int EncounterId { get => encounterId; set => encounterId = value; }
    public string Description { get => description; set => description = value; }
    public bool IsStart { get => isStart; set => isStart = value; }
    public string BaloonTextKey { get => baloonTextKey; set => baloonTextKey = value; }

    [Ignore]
    public List<DialogueChoice> ChoiceList { get => choiceList; }

    public override string ToString()
    {
        return string.Format("[Dialogue: Id={0}, EncounterId={1}, Description={2}, IsStart={3}, BaloonTextKey={4}, ChoiceList={5}]",
                            id, encounterId, description, isStart, baloonTextKey, string.Join(", ", choiceList));
    }
}
