using UnityEngine;

/// <summary>
/// A pad that appears where the pointer is pressed. Axes is the drag from there, in pad radii,
/// each axis clamped to -1..1; zero while not pressed.
/// </summary>
public class DynamicDpad : MonoBehaviour
{
    public float radius = 100f;

    private Vector3 pressPosition;
    private bool pressed;

    public Vector2 Axes { get; private set; }

    void Update()
    {
        if (!Input.GetMouseButton(0))
        {
            pressed = false;
            Axes = Vector2.zero;
            return;
        }
        if (!pressed)
        {
            pressed = true;
            pressPosition = Input.mousePosition;
        }
        var drag = (Input.mousePosition - pressPosition) / radius;
        Axes = new Vector2(Mathf.Clamp(drag.x, -1f, 1f), Mathf.Clamp(drag.y, -1f, 1f));
    }
}
