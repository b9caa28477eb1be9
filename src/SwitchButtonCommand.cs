using UnityEngine;

/// <summary>
/// Base of the commands that a SwitchButton on the same object runs.
/// </summary>
public class SwitchButtonCommand : MonoBehaviour
{
    public SwitchButton button;

    protected virtual void Awake()
    {
        if (button == null)
        {
            button = GetComponent<SwitchButton>();
        }
        button.StateChange += HandleButtonStateChange;
    }

    protected virtual void HandleButtonStateChange(bool state, SwitchButton button)
    {
    }
}
