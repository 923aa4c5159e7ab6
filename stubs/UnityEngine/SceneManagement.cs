// Part of the plain stand-in of the Unity engine: UnityEngine.SceneManagement (scene loading hands over to the host).
using System;

namespace UnityEngine.SceneManagement;

/// <summary>LoadScene prints and calls Engine.OnLoadScene (which the host may set).</summary>
public static class SceneManager
{
    public static void LoadScene(string sceneName) { Console.WriteLine("LoadScene: " + sceneName); Engine.OnLoadScene?.Invoke(sceneName); }
    public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex.ToString());
}
