namespace ParkingGame.Cameras
{
	/// <summary>
	/// A camera position button; CameraSettingsManager applies it when it is switched on.
	/// </summary>
	public class CameraPositionCommand : SwitchButtonCommand
	{
		public RelativeCameraPosition cameraPosition;
		public CameraType cameraType;
	}
}
