/*
 * One vehicle's outside-camera maximum distance and positions, filled by
 * VehicleSettingsManager.Read.
 */
using System.Collections.Generic;
using ParkingGame.Cameras;

namespace ParkingGame.VehicleSettings
{
	public class VehicleCameraSettings
	{
		public float OutsideMaxDistance { get; set; }

		public List<OutsideCameraSetting> OutsideCameraPositions { get; set; }
	}
}
