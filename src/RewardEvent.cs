using System;
using UnityEngine;

/// <summary>
/// A free gift offered in the newspaper: the effect it has when taken and its value (the cash
/// amount for WIN_CASH).
/// </summary>
[Serializable]
public class RewardEvent
{
    [SerializeField]    private EventEffect effect;
    [SerializeField]    private int effectValue;

    public EventEffect Effect { get => effect; set => effect = value; }
    public int EffectValue { get => effectValue; set => effectValue = value; }
}
