using System;
using UnityEngine;

/// <summary>
/// A button pressed by the pointer: down, then up over it, or cancelled when the pointer leaves.
/// </summary>
public class Button : MonoBehaviour
{
    private bool pressed;

    public event Action<Button> ButtonDown;
    public event Action<Button> ButtonUp;
    public event Action<Button> ButtonCancel;

    void OnMouseDown()
    {
        pressed = true;
        if (ButtonDown != null)
        {
            ButtonDown(this);
        }
    }

    void OnMouseUp()
    {
        if (pressed)
        {
            pressed = false;
            OnButtonUp();
        }
    }

    void OnMouseExit()
    {
        if (pressed)
        {
            pressed = false;
            if (ButtonCancel != null)
            {
                ButtonCancel(this);
            }
        }
    }

    protected virtual void OnButtonUp()
    {
        if (ButtonUp != null)
        {
            ButtonUp(this);
        }
    }
}
