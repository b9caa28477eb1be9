using ParkingGame.Waypoints;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// The parking spot that finishes the level. The vehicle is in the finish zone within
	/// zoneRadius of the spot; precision falls from 1 on the spot to 0 at the zone's edge.
	/// </summary>
	public class PreciseParkingFinish : MonoBehaviour, IParkingPoint
	{
		public float zoneRadius = 2f;
		public float requiredPrecision = 0.8f;

		public bool IsInFinishZone
		{
			get { return DistanceToVehicle(transform) < zoneRadius; }
		}

		public float ParkingPrecision
		{
			get { return Precision(transform, zoneRadius); }
		}

		public float RequiredPrecision
		{
			get { return requiredPrecision; }
		}

		/// <summary>
		/// Shared with checkpoints, which are parking spots too.
		/// </summary>
		public static float Precision(Transform spot, float radius)
		{
			return Mathf.Clamp(1f - DistanceToVehicle(spot) / radius, 0f, 1f);
		}

		static float DistanceToVehicle(Transform spot)
		{
			if (GameManager.Instance == null || GameManager.Instance.Vehicle == null)
			{
				return float.MaxValue;
			}
			return (GameManager.Instance.Vehicle.transform.position - spot.position).magnitude;
		}
	}
}
