/*
 * Holds one persisted condition row: a key/value pair that belongs to the encounter whose Id
 * matches EncounterId.
 */
using SQLite4Unity3d;
using System;
using UnityEngine;

[Serializable]
public class EncounterCondition
{
    [SerializeField]    private int id;
    [SerializeField]    private int encounterId;
    [SerializeField]    private EncounterConditionKey key;
    [SerializeField]    private string value;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public int EncounterId { get => encounterId; set => encounterId = value; }
    public EncounterConditionKey Key { get => key; set => key = value; }
    /// <summary>
    /// The setter's implicit parameter is also called value and hides the field, so this.value is
    /// needed to assign to the field.
    /// </summary>
    public string Value { get => value; set => this.value = value; }

    public override string ToString()
    {
        return string.Format("[EncounterCondition: Id={0}, EncounterId={1}, EncounterConditionKey={2}, EncounterConditionValue={3}]", id, encounterId, key, value);
    }
}
