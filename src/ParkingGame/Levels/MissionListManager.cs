/*
 * Fills the mission list. Each button gets its state, name, best score and time, and stars, plus
 * the level's description, reward and distance from the mode's custom parameters. An optional
 * image is placed beside each row. The class also tracks which row the list shows as current and
 * reapplies it when a game finishes or restarts. Outside gameplay that row is the garage vehicle's
 * position in the vehicle order; during a rebuild in a game it is the list's own current row.
 * LevelListInitialized fires after every list initialisation.
 */
using System;
using System.Linq;
using ParkingGame.Garage;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.GameReward;
using ParkingGame.GameConfiguration;
using ParkingGame.UI;

namespace ParkingGame.Levels
{
	public class MissionListManager : BaseLevelListManager<MissionButton>
	{
		public GameObject[] images;

		public static event Action LevelListInitialized;

		private int currentActiveElement = -1;

		protected override void InitList()
		{
			base.InitList();

			OnLevelListInitialized();
		}
		
		void OnLevelListInitialized()
		{
			if (LevelListInitialized != null)
			{
				LevelListInitialized();
			}
		}

		protected override GameObject CreateElement( string name, MissionButton button, LevelScoreData data)
		{
			button.State = data.LevelState;
			button.LevelName = name;
			button.Score = data.ScoreBest;
			button.StarCount = data.StarCount;
			button.name = name;
			button.Time = data.TimeBest;

		    var mode = GameSettings.Instance.levelSettings.GameMode;
			
            object parameter;

		    if (GameConfigDataManager.Instance.Config.TryGetCustomParameter(mode, name, "description", out parameter))
			{
				// The stored parameter must be a string; "N/A" is shown when the level has none.
				button.Description = (string)parameter;
			}
			else
			{
				button.Description = "N/A";
			}

            if (GameConfigDataManager.Instance.Config.TryGetCustomParameter(mode, name, "reward", out parameter))
            {          
                // The reward shrinks by a quarter per star and vanishes at three: a 1000 reward
                // shows 750 with one star, 500 with two, and 0 with three or more.
                if (data.StarCount >= 3)
                {
                    button.Reward = 0;
                }  
                else
                {
                    // The inner cast unboxes, so the parameter must be stored as an int; any other
                    // boxed type throws InvalidCastException.
                    button.Reward = (int)((int)parameter * (1 - data.StarCount * 0.25f));
                }
            }
            else
            {
                button.Reward = 0;
            }

			if (GameConfigDataManager.Instance.Config.TryGetCustomParameter(mode, name, "distance", out parameter))
			{
				// Likewise, this must be a boxed float; a boxed double or int throws.
				button.Distance = (float)parameter;
			}
			else
			{
				button.Distance = 0;
			}
            return button.gameObject;
		}

		protected override void CreateListElements()
		{
			base.CreateListElements();

			// Images are placed only when there are at least as many as elements; any extra images
			// are left where they are.
			if (images != null && images.Length >= elements.Count)
			{
				for (int i = 0; i < elements.Count; i++)
				{
					if (images[i] != null)
					{
						var imageBounds = images[i].GetComponent<BoundsObject>();
						images[i].transform.parent = elements[i].transform;
						
						Vector3 pos = elements[i].transform.position;
						// The image shifts left by the collider's centre x, half its width and
						// half the image's width: an element at x 0 with centre 0, width 4 and
						// image extents 1 puts the image at x -3.
						pos.x -= list.BoxCol.center.x;
						pos.x -= list.BoxCol.size.x / 2;
						pos.x -= imageBounds.Bounds.extents.x;

						images[i].transform.position = pos;
					}
				}
			}
		}

		private void SetCurrentElement()
		{
			// Gives -1 when the current vehicle is not in the order.
			currentActiveElement = Array.IndexOf(ShowCurrencyPopupAtEndScreen.VehicleTypesOrder, GarageConfigDataManager.Instance.Config.CurrentVehicleType);
		}

		protected override void Start()
		{
			SetCurrentElement();
			base.Start();

			if (ParkingGame.Gameplay.GameManager.Instance != null)
			{
				ParkingGame.Gameplay.GameManager.Instance.GameFinished += Refresh;
				ParkingGame.Gameplay.GameManager.Instance.GameRestart += Refresh;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (ParkingGame.Gameplay.GameManager.Instance != null)
			{
				ParkingGame.Gameplay.GameManager.Instance.GameFinished -= Refresh;
				ParkingGame.Gameplay.GameManager.Instance.GameRestart -= Refresh;
			}
		}

		private void Refresh()
		{
			SetCurrentElement();
			SetActiveElement();
		}

		protected override void ClearList()
		{
			// Outside gameplay the row follows the garage vehicle; during gameplay the list's
			// current row is kept, so a rebuild returns to the same place.
			if (ParkingGame.Gameplay.GameManager.Instance == null)
			{
				SetCurrentElement();
			}
			else
			{
				currentActiveElement = list.CalculateCurrentElement();
			}

			base.ClearList();
		}

		protected override void SetActiveElement()
		{
			// Applies whichever index was computed last, possibly -1.
			list.SetCurrentElement(currentActiveElement);
		}
	}
}
