/*
 * When the game finishes, sets the label to the text ConditionalText picks for elapsed plus
 * penalty time. For example, 40 elapsed and 5 penalty are looked up as 45.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class SetTimeComment : MonoBehaviour 
{
	public Label label;
	private ConditionalText conditionalText;
	
	Label Label
	{
		get
		{
			if(label == null)
			{
				label = GetComponent<Label>();
			}
			
			return label;
		}
	}

	// Use this for initialization
	void Start () 
	{
		conditionalText = GetComponent<ConditionalText>();
		GameManager.Instance.GameFinished += HandleGameFinished;
	}

	void HandleGameFinished ()
	{
		Label.Text = conditionalText.GetText(GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime);
	}
}
