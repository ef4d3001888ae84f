// Stand-in for the NativeShare plug-in, the phone's share sheet: it hands on the text and the picture at
// persistentDataPath/screenshot.png; here it prints the text, the file and its size.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
        string path = Application.persistentDataPath + "/screenshot.png";
        Engine.Say("share sheet: " + text + " | " + path + " (" + (File.Exists(path) ? new FileInfo(path).Length : 0) + " bytes)");
    }
}
