// Part of the plain stand-in of the Unity engine: assets as blank, named data (materials, textures, sprites, fonts, clips, text).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine;

public class Material : Object
{
    public Color color = Color.white;
    public Texture mainTexture;
    Material() { }
    internal Material(string name) { this.name = name; }
    public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
}

public class Texture : Object
{
    internal int w = 1, h = 1;
    public int width => w;
    public int height => h;
}

/// <summary>No pixels: EncodeToPNG gives a blank (black) PNG of the texture's size.</summary>
public class Texture2D : Texture
{
    Texture2D() { }
    public Texture2D(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); }
    public byte[] EncodeToPNG() => Png(w, h);

    static readonly uint[] crc = new uint[256];
    static Texture2D() { for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; crc[n] = c; } }
    static byte[] Png(int w, int h)
    {
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
        {
            var row = new byte[1 + w * 3];
            for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
        }
        var o = new MemoryStream();
        o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var hdr = new byte[13]; Be(hdr, 0, (uint)w); Be(hdr, 4, (uint)h); hdr[8] = 8; hdr[9] = 2;
        Chunk(o, "IHDR", hdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
        return o.ToArray();
    }
    static void Be(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
    static void Chunk(Stream o, string type, byte[] data)
    {
        var b = new byte[12 + data.Length]; Be(b, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, b, 4); data.CopyTo(b, 8);
        uint c = 0xFFFFFFFF; for (int i = 4; i < 8 + data.Length; i++) c = crc[(c ^ b[i]) & 0xFF] ^ (c >> 8);
        Be(b, 8 + data.Length, c ^ 0xFFFFFFFF); o.Write(b, 0, b.Length);
    }
}

public class RenderTexture : Texture
{
    RenderTexture() { }
    public RenderTexture(int width, int height, int depth) { w = width; h = height; }
}

public static class ScreenCapture
{
    /// <summary>Writes a blank PNG of the screen's size; a relative name is under Application.persistentDataPath.</summary>
    public static void CaptureScreenshot(string filename)
    {
        var path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, filename));
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }
}

public class Sprite : Object { Sprite() { } }

public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }

/// <summary>No sound: a clip has a name and a length in seconds (0 for a blank clip).</summary>
public class AudioClip : Object
{
    public float length { get; private set; }
    AudioClip() { }
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
}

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
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type)
    {
        var o = (ScriptableObject)Activator.CreateInstance(type, true);
        Engine.Call(o, "Awake"); Engine.Call(o, "OnEnable");
        return o;
    }
}

public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
