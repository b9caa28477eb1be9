/*
 * Holds a slider value that SetValueWithoutEvent clamps into 0..1, e.g. 1.5 becomes 1.
 */
using UnityEngine;

public class DragSlider : MonoBehaviour
{
    /// <summary>
    /// 0..1.
    /// </summary>
    public float Value { get; private set; }

    public void SetValueWithoutEvent(float value)
    {
        Value = Mathf.Clamp(value, 0f, 1f);
    }
}
