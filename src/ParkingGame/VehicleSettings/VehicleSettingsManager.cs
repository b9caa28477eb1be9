/*
 * Parses the VehicleSettings text asset once, on first use of Instance, as a JSON object whose
 * entries each become a VehicleSettingsData under the same key. CurrentVehicleSettings picks the
 * entry named after the level's vehicle type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using ParkingGame.Cameras;
using Settings;
using UnityEngine;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// Per-vehicle settings read from Resources/VehicleSettings; a vehicle without an entry takes
	/// the "Default" one.
	/// </summary>
	public class VehicleSettingsManager
	{
		private readonly Dictionary<string, VehicleSettingsData> settings;

		private static VehicleSettingsManager instance;

		private VehicleSettingsManager()
		{
			// A missing asset or non-object JSON makes the constructor throw, leaving instance
			// null so the next Instance access tries again.
			var data = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("VehicleSettings").text);
			settings = data.ToDictionary(x => x.Key, x => Read((Dictionary<string, object>)x.Value));
		}

		public static VehicleSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VehicleSettingsManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The settings of the level's vehicle.
		/// </summary>
		public VehicleSettingsData CurrentVehicleSettings
		{
			get
			{
				VehicleSettingsData current;
				// Keys must equal the enum name exactly; if neither it nor "Default" exists, the
				// indexer throws KeyNotFoundException.
				return settings.TryGetValue(GameSettings.Instance.levelSettings.VehicleType.ToString(), out current) ? current : settings["Default"];
			}
		}

		static VehicleSettingsData Read(Dictionary<string, object> data)
		{
			// Every listed field is required; a missing key or an enum name that does not match
			// exactly throws.
			return new VehicleSettingsData
			{
				CameraSettings = new VehicleCameraSettings
				{
					OutsideMaxDistance = Convert.ToSingle(data["OutsideMaxDistance"]),
					OutsideCameraPositions = ((List<object>)data["OutsideCameraPositions"]).Cast<Dictionary<string, object>>().Select(x => new OutsideCameraSetting
					{
						RelativePosition = (RelativeCameraPosition)Enum.Parse(typeof(RelativeCameraPosition), (string)x["RelativePosition"]),
						YawAngle = Convert.ToSingle(x["YawAngle"]),
						Distance = Convert.ToSingle(x["Distance"]),
						PitchAngle = Convert.ToSingle(x["PitchAngle"]),
						Target = (CameraTarget)Enum.Parse(typeof(CameraTarget), (string)x["Target"])
					}).ToList()
				}
			};
		}
	}
}
