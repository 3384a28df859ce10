using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One newspaper article row (the ads that are only there to read). Only the id is stored: the
/// title and text are localized by id (TextManager.DummyAdTitle, DummyAdDesc).
/// </summary>
[Serializable]
public class Article
{
    [SerializeField]    private int id;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
}
