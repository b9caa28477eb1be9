/*
 * Switch button for one steering hand, kept in step with the steering controller. It takes its
 * first state from the controller's first SteeringHandSet, then follows SteeringHandChanged, and
 * switching it on sends its hand to the controller.
 */
using UnityEngine;

public class SetSteeringLayoutHandCommand : SwitchButtonCommand 
{
    public SteeringHand handValue; 
	protected override void Awake()
	{
        base.Awake(); 	
		SteeringButtonsControll.Instance.SteeringHandSet += HandleSteeringButtonsControllInstanceSteeringHandSet;
	}

	protected void OnDestroy()
	{
		if(SteeringButtonsControll.Instance)
		{
			SteeringButtonsControll.Instance.SteeringHandChanged -= HandleSteeringHandChanged;	
		}
	}
    
	void HandleSteeringButtonsControllInstanceSteeringHandSet (SteeringHand obj)
	{
 		// One-shot, because later updates arrive through SteeringHandChanged, which is subscribed
 		// at the end.
 		SteeringButtonsControll.Instance.SteeringHandSet -= HandleSteeringButtonsControllInstanceSteeringHandSet;
		
        button.defaultState = obj == handValue;
        button.SetStateWithoutEvent(button.defaultState);
		
		button.OnInit();
		
		SteeringButtonsControll.Instance.SteeringHandChanged += HandleSteeringHandChanged;	
	}
    
	void HandleSteeringHandChanged (SteeringHand obj)
	{
		if(button.State && obj != handValue)
		{
			button.SetStateWithoutEvent(false);
		}
		else if(!button.State && obj == handValue)
		{
			button.SetStateWithoutEvent(true);
		}
	}
	
	protected override void HandleButtonStateChange (bool obj, SwitchButton button)
	{
		base.HandleButtonStateChange (obj, button);
		// Only switching on sends a value; switching off leaves the controller's hand unchanged.
		if(obj)
		{
			SteeringButtonsControll.Instance.SetSteeringHand(handValue);
		}
	}
}
