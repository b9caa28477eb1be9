/*
 * Switch button for one steering layout type, mirroring the hand button. Its first state comes
 * from the controller's first SteeringTypeSet, after which it follows SteeringTypeChanged.
 */
using UnityEngine;

public class SetSteeringLayoutTypeCommand : SwitchButtonCommand
{
	public int typeValue;
	protected override void Awake()
	{
        base.Awake(); 
		SteeringButtonsControll.Instance.SteeringTypeSet += HandleSteeringButtonsControllInstanceSteeringTypeSet;
	}

	protected void OnDestroy()
	{
		if(SteeringButtonsControll.Instance)
		{
			SteeringButtonsControll.Instance.SteeringTypeChanged -= HandleSteeringTypeChanged;
		}
	}
	
	void HandleSteeringTypeChanged (int obj)
	{
		// Flips state only on a mismatch, and without the event, so syncing never calls
		// SetSteeringType back.
		if(button.State && obj != typeValue)
		{
			button.SetStateWithoutEvent(false);
		}
		else if(!button.State && obj == typeValue)
		{
			button.SetStateWithoutEvent(true);
		}
	}
 
	void HandleSteeringButtonsControllInstanceSteeringTypeSet (int obj)
	{
		// One-shot: after this, the button tracks SteeringTypeChanged instead.
		SteeringButtonsControll.Instance.SteeringTypeSet -= HandleSteeringButtonsControllInstanceSteeringTypeSet;
		
        button.defaultState = typeValue == obj;
        button.SetStateWithoutEvent(button.defaultState);
        
        button.OnInit();
		
		SteeringButtonsControll.Instance.SteeringTypeChanged += HandleSteeringTypeChanged;
	}
	
	
	protected override void HandleButtonStateChange (bool obj, SwitchButton button)
	{
		base.HandleButtonStateChange (obj, button);
		if(obj)
		{
			SteeringButtonsControll.Instance.SetSteeringType(typeValue);
		}
	}
}
