// Part of the plain stand-in of the Unity engine: Application, Screen, Input, Time, Debug, enums, attributes, SceneManager.
//
// Settings, read from environment variables at start and again at Engine.Reset() (code may also set the properties):
//   GAME_SAVE_DIR   Application.persistentDataPath          default: the folder "save" under the working directory
//   GAME_LANGUAGE   Application.systemLanguage              a SystemLanguage name, default English
//   GAME_ONLINE     Application.internetReachability        0 = NotReachable, default ReachableViaLocalAreaNetwork
//   GAME_SCREEN     Screen.width x Screen.height             e.g. 1080x1920 (the default)
//   GAME_DPI        Screen.dpi                               default 320
using System;
using System.Collections.Generic;
using System.IO;
using Env = System.Environment;

namespace UnityEngine;

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
/// <summary>The languages the game lists, and Finnish, which it doesn't.</summary>
public enum SystemLanguage
{
    Arabic, Belarusian, Czech, Dutch, English, Finnish, French, German, Greek, Hungarian, Italian, Japanese, Korean, Latvian, Polish,
    Portuguese, Russian, Spanish, Turkish, Ukrainian, ChineseSimplified, ChineseTraditional
}
public enum KeyCode { Escape = 27 }

public static class Application
{
    static string save;
    static Application() => Read();
    internal static void Read()
    {
        save = Path.GetFullPath(Env.GetEnvironmentVariable("GAME_SAVE_DIR") is string d && d != "" ? d : "save");
        systemLanguage = Enum.TryParse(Env.GetEnvironmentVariable("GAME_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        internetReachability = Env.GetEnvironmentVariable("GAME_ONLINE") == "0" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        lastOpenedUrl = null;
    }
    /// <summary>The save folder, created on demand.</summary>
    public static string persistentDataPath { get { Directory.CreateDirectory(save); return save; } }
    public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    public static SystemLanguage systemLanguage { get; set; }
    public static NetworkReachability internetReachability { get; set; }
    /// <summary>The last URL given to OpenURL (not Unity API; for tests).</summary>
    public static string lastOpenedUrl;
    public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); lastOpenedUrl = url; }
    public static void Quit() => Console.WriteLine("Application.Quit");
}

public static class Screen
{
    static Screen() => Read();
    internal static void Read()
    {
        var s = (Env.GetEnvironmentVariable("GAME_SCREEN") ?? "").Split('x', 'X');
        width = s.Length == 2 && int.TryParse(s[0], out int w) ? w : 1080;
        height = s.Length == 2 && int.TryParse(s[1], out int h) ? h : 1920;
        dpi = float.TryParse(Env.GetEnvironmentVariable("GAME_DPI"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float d) ? d : 320;
    }
    public static int width { get; set; }
    public static int height { get; set; }
    public static float dpi { get; set; }
}

/// <summary>Keys and the one pointer (mouse button 0) as the host's Engine calls set them.</summary>
public static class Input
{
    internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    internal static bool pressed;
    public static bool multiTouchEnabled { get; set; } = true;
    public static Vector3 mousePosition { get; internal set; }
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static bool GetMouseButton(int button) => button == 0 && pressed;
    internal static void EndFrame() => keysDown.Clear();
}

/// <summary>Simulated time: each Engine.Step() advances time by Engine.FrameTime (1/60 s) times timeScale.</summary>
public static class Time
{
    public static float time => (float)Engine.time;
    public static float deltaTime => Engine.FrameTime * timeScale;
    public static float unscaledDeltaTime => Engine.FrameTime;
    public static float timeScale { get; set; } = 1;
    public static int frameCount => Engine.frame;
}

/// <summary>Prints to the console with a prefix: [log], [error], [exception].</summary>
public static class Debug
{
    static void Print(string kind, object message) => Console.WriteLine("[" + kind + "] " + message);
    public static void Log(object message) => Print("log", message);
    public static void LogError(object message) => Print("error", message);
    public static void LogException(Exception exception) => Print("exception", exception);
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
/// <summary>AddComponent adds the required components first.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
