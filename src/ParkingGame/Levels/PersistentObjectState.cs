namespace ParkingGame.Levels
{
	/// <summary>
	/// Saved state of one level object.
	/// </summary>
	[System.Serializable]
	public class PersistentObjectState
	{
	}
}
