/*
 * What a camera can aim at: the vehicle, trailer, sensors or bus stop.
 */
namespace ParkingGame.Cameras
{
	public enum CameraTarget
	{
		Vehicle,
		Trailer,
		SensorCenter,
		SensorFront,
		SensorBack,
		SensorLeft,
		SensorRight,
		BusStop,
		SensorBonnet
	}
}
