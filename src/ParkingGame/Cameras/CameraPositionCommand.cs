namespace ParkingGame.Cameras
{
	/// <summary>
	/// A camera position button; CameraSettingsManager applies it when it is switched on. Switched
	/// on, it switches the other camera position buttons off without raising their events.
	/// </summary>
	public class CameraPositionCommand : SwitchButtonCommand
	{
		public RelativeCameraPosition cameraPosition;
		public CameraType cameraType;

		protected override void HandleButtonStateChange(bool state, SwitchButton button)
		{
			if (state)
			{
				foreach (CameraPositionCommand other in UnityEngine.Object.FindObjectsOfType(typeof(CameraPositionCommand)))
				{
					if (other != this)
					{
						other.button.SetStateWithoutEvent(false);
					}
				}
			}
		}
	}
}
