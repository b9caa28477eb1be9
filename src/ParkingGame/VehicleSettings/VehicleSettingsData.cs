/*
 * Settings of one vehicle; VehicleSettingsManager builds one per JSON entry.
 */
namespace ParkingGame.VehicleSettings
{
	public class VehicleSettingsData
	{
		public VehicleCameraSettings CameraSettings { get; set; }
	}
}
