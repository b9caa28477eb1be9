/*
 * Compares and replaces the engine's current scene by name, using Application's loadedLevelName
 * and LoadLevel.
 */
using UnityEngine;

public static class UnitySceneManager
{
    public static readonly string GameSceneName = "game";

    public static bool CurrentSceneEquals(string sceneName)
    {
        return Application.loadedLevelName == sceneName;
    }

    public static void LoadUnityScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
}
