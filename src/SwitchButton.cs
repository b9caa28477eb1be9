using System;

/// <summary>
/// A button that switches its state on each press.
/// </summary>
public class SwitchButton : Button
{
    public bool defaultState;

    private bool state;

    public event Action<bool, SwitchButton> StateChange;

    public bool State
    {
        get { return state; }
        set
        {
            state = value;
            if (StateChange != null)
            {
                StateChange(value, this);
            }
        }
    }

    public void SetStateWithoutEvent(bool value)
    {
        state = value;
    }

    /// <summary>
    /// Shows the default state.
    /// </summary>
    public void OnInit()
    {
        state = defaultState;
    }

    protected override void OnButtonUp()
    {
        base.OnButtonUp();
        State = !State;
    }
}
