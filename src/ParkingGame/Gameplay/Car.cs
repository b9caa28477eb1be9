using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// The player's vehicle. A hit on an Obstacle adds its penalty to the game time.
	/// </summary>
	public class Car : MonoBehaviour
	{
		public CarSensor[] Sensors { get; private set; }

		void Awake()
		{
			Sensors = GetComponentsInChildren<CarSensor>();
		}

		void OnCollisionEnter(Collision collision)
		{
			var obstacle = collision.gameObject.GetComponent<Obstacle>();
			if (obstacle != null)
			{
				GameManager.Instance.PenaltyTime += obstacle.collisionPenalty;
				obstacle.ReactToCollision(collision);
			}
		}
	}
}
