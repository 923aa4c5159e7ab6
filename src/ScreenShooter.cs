using System.IO;
using UnityEngine;

/// <summary>
/// Снимки экрана в папку сохранений и их отправка через NativeShare
/// </summary>
public class ScreenShooter : MonoBehaviour {

    [SerializeField] private string shotName = "screenshot.png"; //обычный снимок
    [SerializeField] private string recordShotName = "record.png"; //копия для рекорда

    private NativeShare nativeShare;
    private string lastShot;

    void Awake()
    {
        nativeShare = FindObjectOfType<NativeShare>();
    }

    /// <summary>
    /// doubleSave - ещё и копия для рекорда, её не перепишет следующий обычный снимок
    /// </summary>
    public void TakeScreenshoot(bool doubleSave = false)
    {
        lastShot = Capture(shotName);
        if (doubleSave)
            lastShot = Capture(recordShotName);
    }

    string Capture(string fileName)
    {
        ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, fileName));
        return fileName;
    }

    public void Share(string text)
    {
        nativeShare.ShareScreenshotWithText(text, lastShot);
    }
}
