// Stands in for the native share sheet plug-in: sharing only prints, and keeps the last text.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public string lastText;

    public void ShareScreenshotWithText(string text, string fileName)
    {
        lastText = text;
        Debug.Log("Share: " + fileName + " with \"" + text + "\"");
    }
}
