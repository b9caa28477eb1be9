/*
 * Level-list button that shows one mission's number, score, best time, star rating, description,
 * distance and reward. It starts the level, or for a locked level opens the currency menu for the
 * vehicle the level needs. Each display setter hides its label when the value means nothing to
 * show. The locked path saves the garage's current vehicle and subscribes to two purchase-outcome
 * events. Whichever handler fires detaches them, and only the nothing-bought handler restores the
 * saved vehicle.
 */
using System;
using System.Timers;
using IAP;
using ParkingGame.Garage;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using ParkingGame.GameConfiguration;

namespace ParkingGame.Levels
{
	public class MissionButton : Button, ILevelButton
	{
		/// <summary>
		/// SetStarCount activates at most one of these.
		/// </summary>
		public GameObject[] stars = new GameObject[3];
		public GameObject tick;
		public Label levelNumber;
		public Label levelScore;	
		public Label levelTime;	
		public Label description;	
		public Label distance;	
		public Label reward;
        /// <summary>
        /// Indexed by the LevelState value; the State setter leaves only the current state's entry
        /// active.
        /// </summary>
        public GameObject[] stateParent = new GameObject[3];

		private int starsScore;
		private string levelName;
		private int score;
		private LevelState state;
		private int starCount;
		/// <summary>
		/// Saved when a locked level opens the currency menu, and set to the value cast from -1
		/// once a purchase outcome arrives.
		/// </summary>
		private VehicleType previousGarageVehicle;


		public LevelState State 
		{ 
			get
			{ 
				return state; 
			} 
			set
			{
                // All state objects are hidden first, so switching leaves just one visible. A
                // state whose value is past the array end, or whose slot is empty, shows none.
                DisableStates();
				state = value;
			    if ((stateParent.Length - 1) >= (int)state)
			    {
			        if (stateParent[(int)state] != null)
			        {
			            stateParent[(int)state].SetActive(true);
			        }
			    }

				// Hides every star for a locked level; a StarCount assigned afterwards can show
				// one again.
				SetLevelData();
			}
		}

		public string LevelName
		{
			get
			{ 
				return levelName; 
			}
			set
			{
				levelName = value;

                int levelNumerValue;
                // Every "level" substring is removed and the rest is parsed: "level12" shows "12",
                // while a name that does not parse, such as "bonus", is shown unchanged.
                if (int.TryParse(levelName.Replace("level", string.Empty), out levelNumerValue))
				{
                    levelNumber.Text = levelNumerValue.ToString();
				}	
				else
				{
					levelNumber.Text = levelName;
				}	
			}
		}
	
		public string Description
		{
			set
			{
				if(description != null)
				{
					if(string.IsNullOrEmpty(value))
					{
						description.gameObject.SetActive(false);
						description.Text = string.Empty;
					}
					else
					{
                        description.gameObject.SetActive(true);
						description.Text = value;
					}
				}
			}
		}

		public int Reward
		{
			set 
			{
				if(reward != null)
				{
					// A positive reward shows the formatted amount and hides the tick; zero or
					// less hides the amount and shows the tick.
					if(value > 0)
					{
						reward.gameObject.SetActive(true);
                        if(tick != null)
						  tick.SetActive(false);
						reward.Text = TextUtils.IntFormater(value);
					}
					else
					{
						reward.gameObject.SetActive(false);
                        if(tick != null)
						  tick.SetActive(true);
					}
				}
			}
		}

		public float Distance
		{
			set 
			{
				if(distance != null)
				{
					distance.gameObject.SetActive(true);
					// Always shown once set, with two decimals: 3.456 displays as "3.46".
					distance.Text = value.ToString("F2");
				}
			}
		}
	
		public float Time
		{
			set 
			{
				if(levelTime != null)
				{
					levelTime.Text = TextUtils.TimeFormater(value);
					// Zero hides the label, though its text is still updated.
					if (value == 0)
					{
						levelTime.gameObject.SetActive(false);
					}
					else
					{
						levelTime.gameObject.SetActive(true);
					}
				}
			}
		}
			
		public int Score
		{
			get
			{ 
				return score; 
			}
			set
			{
				score = value;
				if(levelScore != null)
				{
					levelScore.Text = TextUtils.IntFormater(value);
					if (value == 0)
					{
						levelScore.gameObject.SetActive(false);
					}
					else
					{
						levelScore.gameObject.SetActive(true);
					}
				}
			}
		}

		public int StarCount
		{
			get
			{ 
				return starCount; 
			}
			set
			{
				starCount = value;
				SetStarCount(value);
			}
		}

        [Serializable]
		public class CarIcon
		{
			public VehicleType vehicle;
			public GameObject icon;
		}

		void OnDestroy()
		{
			CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
			CurrencyMenus.NothingBought -= HandleNothingBought;
		}
		
		void SetStarCount(int value)
		{
			for (int i=0; i < stars.Length; i++)
			{
				// Only the star at index value - 1 is active: 2 lights stars[1], while 0 or a
				// value past the array lights none.
				stars[i].SetActive(i == value - 1);
			}
		}
		
	    /// <summary>
	    /// The mode config's per-level vehicle wins if it is a defined VehicleType, then the
	    /// mode-wide vehicle, then the given default.
	    /// </summary>
	    private VehicleType GetVehicleType(string levelName, VehicleType defaultVehicleType)
	    {
	        GameModeConfig config = GameConfigDataManager.Instance.ModeConfig;
	        if (config != null)
	        {
	            ModeLevelConfig levelConfig;
	            if (config.LevelsConfig != null && config.LevelsConfig.TryGetValue(levelName, out levelConfig))
	            {
	                if (Enum.IsDefined(typeof(VehicleType), levelConfig.VehicleType))
	                {
	                    return levelConfig.VehicleType;
	                }
	            }

	            if (Enum.IsDefined(typeof(VehicleType), config.VehicleType))
	            {
	                return config.VehicleType;
	            }
	        }

	        return defaultVehicleType;
	    }

		protected override void OnButtonUp ()
		{
		    // The value cast from -1 is what gets passed on when no config names a defined vehicle
		    // type.
		    var vehicleType = GetVehicleType(levelName, (VehicleType) (-1));
            if (State == LevelState.Locked)
            {
                previousGarageVehicle = GarageConfigDataManager.Instance.Config.CurrentVehicleType;
                // Each outcome handler removes both subscriptions, so they last for one purchase
                // attempt; OnDestroy removes them if the button is destroyed first.
                CurrencyMenus.NothingBought += HandleNothingBought;
                CurrencyMenus.SpecificGarageVehicleBought += HandleSpecificGarageVehicleBought;
                CurrencyMenus.OpenCommon(vehicleType);                
            }
            else
            {
                // The level load is requested before the base button handling runs.
                LoadLevel();
                base.OnButtonUp();
            }
		}

		private void HandleNothingBought()
		{
			CurrencyMenus.NothingBought -= HandleNothingBought;
			CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
			CurrencyMenus.SpecificGarageVehicleBought -= HandleNothingBought;

			// Puts back the garage vehicle that was saved when the currency menu opened.
			GarageConfigDataManager.Instance.Config.CurrentVehicleType = previousGarageVehicle;
			previousGarageVehicle = (VehicleType)(-1);
		}

		private void HandleSpecificGarageVehicleBought()
		{
			CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
			CurrencyMenus.SpecificGarageVehicleBought -= HandleNothingBought;
			CurrencyMenus.NothingBought -= HandleNothingBought;

			previousGarageVehicle = (VehicleType)(-1);
		}

		public void LoadLevel()
		{
			// The chosen name goes into the level settings that LevelLoader compares when deciding
			// whether the open game scene can be reused.
			GameSettings.Instance.levelSettings.LevelName = LevelName;
		    LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
		}

		private void HandleStoreManagerInstanceInAppPurchuaseFail (string obj)
		{
			ChangeInAppHAndlersAttachment(false);
			Debug.Log("In APP: FAIL");
		}
		
		private void HandleStoreManagerInstanceInAppPurchuaseSuccess (string obj)
		{
			Debug.Log("In APP: SUCCESS");
		    ChangeInAppHAndlersAttachment(false);
		    LevelScoreDataManager.Instance.UnlockAllLevels();
		}

		/// <summary>
		/// Attaches or detaches the store outcome handlers. Each handler detaches both when it
		/// runs, and a success unlocks all levels through LevelScoreDataManager.
		/// </summary>
		public void ChangeInAppHAndlersAttachment(bool attachmentState)
		{	
		    if (attachmentState)
			{
				StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
				StoreManager.Instance.InAppPurchuaseFail += HandleStoreManagerInstanceInAppPurchuaseFail;
            }
			else
			{
				StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
				StoreManager.Instance.InAppPurchuaseFail -= HandleStoreManagerInstanceInAppPurchuaseFail;
			}
		}	
	
		private void SetLevelData()
		{
			// Locked levels show no stars regardless of earlier star settings.
			if (LevelState.Locked == State)
			{
				for (int i=0; i < stars.Length; i++)
				{
					stars[i].SetActive(false);
				}
			}

		}

		private void DisableStates()
		{
			foreach(GameObject obj in stateParent)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}
	}
}
