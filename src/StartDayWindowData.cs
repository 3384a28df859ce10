using System;
using UnityEngine;

/// <summary>
/// One window shown at the start of the day: its title, its text and the kind of sound it opens
/// with. The Game keeps the day's list, so a loaded game shows the same windows.
/// </summary>
[Serializable]
public class StartDayWindowData
{
    [SerializeField]    private string title;
    [SerializeField]    private string description;
    [SerializeField]    private WindowAudioType clipType;

    /// <summary>
    /// Used by JsonUtility when a saved game is loaded; the fields are then read from the save.
    /// </summary>
    public StartDayWindowData()
    {
    }

    public StartDayWindowData(string title, string description, WindowAudioType clipType)
    {
        this.title = title;
        this.description = description;
        this.clipType = clipType;
    }

    public string Title { get => title; }
    public string Description { get => description; }
    public WindowAudioType ClipType { get => clipType; }
}
