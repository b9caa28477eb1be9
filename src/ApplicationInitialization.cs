using UnityEngine;

/// <summary>
/// The app's start-up, in its first scene.
/// </summary>
public class ApplicationInitialization : MonoBehaviour
{
    public static bool IsInitialized { get; private set; }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        IsInitialized = true;
    }
}
