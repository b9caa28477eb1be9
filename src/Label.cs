/*
 * Holds a text that other components set and read; it starts null.
 */
using UnityEngine;

public class Label : MonoBehaviour
{
    public string Text { get; set; }
}
