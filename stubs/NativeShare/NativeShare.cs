// Stand-in for the NativeShare plugin (the device's share sheet): Share writes what it would share to the console.
using UnityEngine;

public class NativeShare
{
    string file, subject, text;

    public NativeShare AddFile(string filePath) { file = filePath; return this; }
    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }

    public void Share() { Debug.Log("[share] file: " + file + " | subject: " + subject + " | text: " + text); }
}
