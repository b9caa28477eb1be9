/*
 * Lazy singleton base: the first Instance read finds a TSelfType in the scene, or creates a
 * GameObject named after the type with one added, keeps it across scene loads and caches it.
 */
using UnityEngine;

public class MonoBehaviourSingleton<TSelfType> : MonoBehaviour where TSelfType : MonoBehaviour
{
    private static TSelfType m_Instance;
    /// <summary>
    /// Once set, no search happens again: if the cached object is destroyed, Instance returns it,
    /// and it compares equal to null.
    /// </summary>
    private static bool wasInitialized;

    public static TSelfType Instance
    {
        get
        {
            if (m_Instance == null && !wasInitialized)
            {
                m_Instance = (TSelfType)FindObjectOfType(typeof(TSelfType));
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(TSelfType).Name).AddComponent<TSelfType>();
                }
                DontDestroyOnLoad(m_Instance.gameObject);
                wasInitialized = true;
            }
            return m_Instance;
        }
    }
}
