/*
 * Camera places relative to the vehicle; Back is the default value.
 */
namespace ParkingGame.Cameras
{
	public enum RelativeCameraPosition
	{
		Back,
		Front,
		Left,
		Right,
		Center,
		Bonnet,
		Free
	}
}
