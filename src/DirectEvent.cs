using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One direct event row: something that happens to the shop, shown in a window at the start of
/// the day (InWindow) or in the newspaper. Condition says when it may happen, Effect what it does
/// with a value drawn in ValueMin..ValueMax, and Frequency is its weight in the draw. Life is how
/// many days a newspaper event stays in force (0 for one that acts at once); Game.IncrementDay
/// counts it down.
/// </summary>
[Serializable]
public class DirectEvent
{
    [SerializeField]    private int id;
    [SerializeField]    private bool positive;
    [SerializeField]    private EventCondition condition;
    [SerializeField]    private bool inWindow;
    [SerializeField]    private EventEffect effect;
    [SerializeField]    private int frequency;
    [SerializeField]    private int valueMin;
    [SerializeField]    private int valueMax;
    [SerializeField]    private int life;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public bool Positive { get => positive; set => positive = value; }
    public EventCondition Condition { get => condition; set => condition = value; }
    public bool InWindow { get => inWindow; set => inWindow = value; }
    public EventEffect Effect { get => effect; set => effect = value; }
    public int Frequency { get => frequency; set => frequency = value; }
    public int ValueMin { get => valueMin; set => valueMin = value; }
    public int ValueMax { get => valueMax; set => valueMax = value; }
    public int Life { get => life; set => life = value; }
}
