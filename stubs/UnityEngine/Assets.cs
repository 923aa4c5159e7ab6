// Part of the plain stand-in of the Unity engine: assets as blank, named data (materials, sprites, fonts, clips, text).
using System;
using System.IO;
using System.Text;

namespace UnityEngine;

public class Material : Object
{
    Material() { }
}

public static class ScreenCapture
{
    // A blank (one black pixel) PNG: nothing is drawn.
    const string blankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC";

    /// <summary>Writes a blank image; a relative name is under Application.persistentDataPath.</summary>
    public static void CaptureScreenshot(string filename)
    {
        var path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, filename));
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, Convert.FromBase64String(blankPng));
    }
}

public class Sprite : Object { Sprite() { } }

public enum FontStyle { Normal, Bold }
public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }

/// <summary>No sound: a clip has a name only.</summary>
public class AudioClip : Object { AudioClip() { } }

public class TextAsset : Object
{
    readonly byte[] data;
    public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
    internal TextAsset(byte[] bytes) { data = bytes; }
    public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd();
    public byte[] bytes => data;
    public override string ToString() => text;
}

public class ScriptableObject : Object
{
    public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
}

public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
