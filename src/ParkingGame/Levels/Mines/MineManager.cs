using UnityEngine;

namespace ParkingGame.Levels.Mines
{
	public class MineManager
	{
		private static MineManager instance;

		public static MineManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MineManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Throws the body away from the mine, lifted by upwards.
		/// </summary>
		public void Explode(Vector3 position, Rigidbody rigidbody, float force, float radius, float upwards)
		{
			rigidbody.AddExplosionForce(force, position, radius, upwards);
		}
	}
}
