using UnityEngine;

/// <summary>
/// An object that pops out or hides.
/// </summary>
public class Poping : MonoBehaviour
{
    public bool IsPopped { get; private set; }

    public void SetBool(bool value)
    {
        IsPopped = value;
    }
}
