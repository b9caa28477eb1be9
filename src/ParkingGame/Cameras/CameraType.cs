/*
 * Camera kinds: Outside, which is the default value, or Cabin.
 */
namespace ParkingGame.Cameras
{
	public enum CameraType
	{
		Outside,
		Cabin
	}
}
