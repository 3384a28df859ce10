using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Dictionary that JsonUtility can save. JsonUtility writes no dictionaries, so the pairs are
/// copied into two parallel serialized lists before saving (OnBeforeSerialize) and read back from
/// them after loading (OnAfterDeserialize); keys[i] goes with values[i]. JsonUtility does not save
/// generic types either, so a concrete subclass (such as GameStatSerializableDictionary) is what a
/// saved class declares.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]    private List<TKey> keys = new List<TKey>();
    [SerializeField]    private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    /// <summary>
    /// Lists of different lengths mean a damaged save, so loading it fails.
    /// </summary>
    public void OnAfterDeserialize()
    {
        Clear();
        if (keys.Count != values.Count)
        {
            throw new Exception(string.Format("SerializableDictionary: {0} keys and {1} values after deserialization", keys.Count, values.Count));
        }
        for (int i = 0; i < keys.Count; i++)
        {
            this[keys[i]] = values[i];
        }
    }
}
