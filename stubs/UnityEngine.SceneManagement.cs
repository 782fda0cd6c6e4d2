// Scene loading for the stand-in for the Unity engine (see UnityEngine.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    // The host registers the code that builds each scene, as a scene file would lay it out.
    public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

    // The scene changes at the end of the frame.
    public static void LoadScene(string sceneName)
    {
        if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("no scene registered as " + sceneName);
        Engine.nextScene = sceneName;
    }
}
