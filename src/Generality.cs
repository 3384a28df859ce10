using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One name row: a first name with its sex and a surname. DataService draws names and surnames
/// apart, so a customer's or employee's Generality need not match one row; story characters get
/// Id -1 and a name without surname.
/// </summary>
[Serializable]
public class Generality
{
    [SerializeField]    private int id;
    [SerializeField]    private string name;
    [SerializeField]    private string surname;
    [SerializeField]    private Sex sex;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public string Name { get => name; set => name = value; }
    public string Surname { get => surname; set => surname = value; }
    public Sex Sex { get => sex; set => sex = value; }

    /// <summary>
    /// "Name Surname"; the name alone when there is no surname.
    /// </summary>
    public string getFullName()
    {
        if (string.IsNullOrEmpty(surname))
        {
            return name;
        }
        return name + " " + surname;
    }
}
