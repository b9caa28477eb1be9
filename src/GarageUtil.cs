/*
 * Small UI and rendering helpers, each a MonoBehaviour working on its own object. One shows a
 * display name for the garage's current vehicle and updates it when the garage config changes.
 * Another shows the level number once the vehicle loads and, on the same event, sets the traffic
 * manager's active car cap. The last two set material render queues and scale a sprite from the
 * screen aspect, both once in Awake.
 */
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using Settings;
using UnityEngine;
using System.Collections.Generic;

public class SetGarageVehicleName : MonoBehaviour 
{
	public Label label;
	
	public static Dictionary<VehicleType, string> aliases = new Dictionary<VehicleType, string>()
	{	
		{VehicleType.Car0, "UTILITY TRUCK"},
        {VehicleType.Car1, "SMALL VAN"} ,
        {VehicleType.Car2, "FREIGHT TRUCK"},
        {VehicleType.Car3, "CRADLE LIFTER"} ,
        {VehicleType.Car4, "FORK LIFT"} ,
        {VehicleType.Car5, "MAINTENANCE VAN"} ,
        {VehicleType.Car6, "GOODS TRUCK"} ,
        {VehicleType.Car7, "BUGGY"} ,
        {VehicleType.Car8, "SMALL FORK LIFT"}, 
        {VehicleType.Car9, "DOUBLE TRUCK"}, 
        {VehicleType.ChevroletSilverado, "DEFENDER"}, 
        {VehicleType.SORcn12Bus, "BUS"}, 
        {VehicleType.ScaniaTruck, "SPECTER TRUCK"}, 
        {VehicleType.FlatbedTwoTruck, "RECOVERY FLATBED"}, 
        {VehicleType.KenworthW900, "CAR TRANSPORT"}, 
        {VehicleType.Car15, "MB520"}, 
        {VehicleType.Car16, "DELIVERY VAN"},
	};
	
	void Awake()
	{
		if(label == null)
		{
			label = GetComponent<Label>();
		}
	}
	
	void Start()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
		
		// ToString on a value with no named member gives its number, so this check fails and the
		// label falls back to the level settings' vehicle type, which may itself come from the
		// mode config.
		if(System.Enum.IsDefined(typeof(VehicleType), GarageConfigDataManager.Instance.Config.CurrentVehicleType.ToString()))
		{
		    HandleCurrentGarageVehicleTypeChanged(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
		}
        else
        {
            HandleCurrentGarageVehicleTypeChanged(GameSettings.Instance.levelSettings.VehicleType);
        }
	}

	void HandleCurrentGarageVehicleTypeChanged (VehicleType obj)
	{
		string alias;
		
		if(aliases.TryGetValue(obj, out alias))
		{
			label.Text = alias;
		}
		else
		{
			label.Text = obj.ToString();
		}
	}
	
	void OnDestroy()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleCurrentGarageVehicleTypeChanged;
	}
}

public class SetLevelName : MonoBehaviour 
{
	public Label label;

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

	void Start()
	{	
        GameManager.Instance.VehicleLoaded += HandleLevelLoaded; 
	}
	
	void OnDestroy()
	{
        if (GameManager.Instance)
	    {
            GameManager.Instance.VehicleLoaded  -= HandleLevelLoaded;
	    }
	}
	
	void HandleLevelLoaded ()
	{
		int levelNum;
		
		// Removing "level" and parsing drops leading zeros, so "level07" becomes "07" and shows 7.
		// A name that doesn't parse is shown whole.
		if(int.TryParse(GameSettings.Instance.levelSettings.LevelName.Replace("level",string.Empty), out levelNum))
		{
			Label.Text = levelNum.ToString();
		}
		else
		{
			Label.Text = GameSettings.Instance.levelSettings.LevelName;
		}

        // Only the exact name "level15" gets the lower cap.
        if (GameSettings.Instance.levelSettings.LevelName.Equals("level15"))
        {
            ParkingGame.Traffic_v2.TrafficManager.Instance.maxActiveCars = 6;
        }
        else
        {
            ParkingGame.Traffic_v2.TrafficManager.Instance.maxActiveCars = 12;
        }
	}
}

public class SetRenderQueue : MonoBehaviour
{
	[SerializeField] protected int[] m_queues = new int[] { 3000 };

	protected void Awake()
	{
		Material[] materials = GetComponent<Renderer>().materials;
		// Stops at the shorter array, so extra materials keep their queue and extra entries are
		// ignored. The default single entry affects only the first material.
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
		{
			materials[i].renderQueue = m_queues[i];
		}
	}
}

public class SetSpriteScaleToAspect: MonoBehaviour
{
	public exSprite sprite;
	public Vector2 aspectMin;
	public Vector2 aspectMax;
	
	public float scaleMin;
	public float scaleMax;
	
	void Awake()
	{
		float aspectRangeMin = aspectMin.x / aspectMin.y;
		float aspectRangeMax = aspectMax.x / aspectMax.y;
		float aspectCurrent = (float)Screen.width / (float)Screen.height;

	    float aspectRange = aspectRangeMax - aspectRangeMin;
		float aspectCurrentRange = aspectCurrent - aspectRangeMin;
				
		// Maps the screen aspect linearly from the reference range onto the scale range, with no
		// clamping. With 4:3 and 16:9 (1.333 to 1.778), scales 1 to 2 and a 16:10 screen (1.6),
		// alpha is 0.6 and the scale is 1.6. A screen wider than aspectMax gives a scale above
		// scaleMax.
		float alpha = aspectCurrentRange / aspectRange;
		
		float scaleRange = scaleMax - scaleMin;
		
		sprite.scale = Vector2.one * (scaleMin + scaleRange * alpha);		
	}
}
