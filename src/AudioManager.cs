using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Null when the scene has no AudioManager.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    public bool Pause { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
