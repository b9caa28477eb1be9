/*
 * Holds only the TypeOfObject enum: obstacle, cone and barrier kinds.
 */
namespace ParkingGame.Levels
{
	public class TriangleChecker
	{
		public enum TypeOfObject
		{
			Obstacle,
			Cone,
			Barrier
		}
	}
}
