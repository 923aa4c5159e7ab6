// Part of the plain stand-in of the Unity engine: UnityEngine.SceneManagement (scene loading hands over to the host).
using System;

namespace UnityEngine.SceneManagement;

/// <summary>The scripts name the namespace; one scene is all there is, so loading only prints.</summary>
public static class SceneManager
{
    public static void LoadScene(string sceneName) => Console.WriteLine("LoadScene: " + sceneName);
}
