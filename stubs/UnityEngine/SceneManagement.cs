// Part of the plain stand-in of the Unity engine: UnityEngine.SceneManagement (the host loads the one scene).
namespace UnityEngine.SceneManagement;

/// <summary>The scripts name the namespace and call nothing in it.</summary>
public static class SceneManager { }
