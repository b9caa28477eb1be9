namespace ParkingGame.Cameras
{
	/// <summary>
	/// A sign: the int value multiplies.
	/// </summary>
	public enum Direction
	{
		Backward = -1,
		Forward = 1
	}
}
