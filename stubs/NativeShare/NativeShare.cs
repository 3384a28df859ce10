// Stand-in for the NativeShare plugin (the phone's share sheet): nothing is shared; Share prints
// what it was given.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    private string subject = "";
    private string title = "";
    private string text = "";
    private readonly List<string> files = new List<string>();

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject ?? "";
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        this.title = title ?? "";
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text ?? "";
        return this;
    }

    public NativeShare AddFile(string filePath, string mime)
    {
        files.Add(filePath + " (" + mime + ")");
        return this;
    }

    public void Share()
    {
        Debug.Log("[Share] title: " + title + " | subject: " + subject + " | text: " + text
            + " | files: " + string.Join(", ", files));
    }
}
