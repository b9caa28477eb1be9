/*
 * Plain data for one outside camera preset: its position, angles, distance and target.
 */
namespace ParkingGame.Cameras
{
	public class OutsideCameraSetting
	{
		public RelativeCameraPosition RelativePosition { get; set; }

		public float YawAngle { get; set; }

		public float Distance { get; set; }

		public float PitchAngle { get; set; }

		public CameraTarget Target { get; set; }
	}
}
