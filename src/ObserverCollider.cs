using UnityEngine;

/// <summary>
/// A collider whose touches a mode object watches.
/// </summary>
public class ObserverCollider : MonoBehaviour
{
}
