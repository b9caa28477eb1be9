using System;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A parking spot on the route: parking starts when the vehicle enters it, and it is visited
	/// once the vehicle stands there with the required precision.
	/// </summary>
	public class Checkpoint : Waypoint, IParkingPoint
	{
		public float zoneRadius = 2f;
		public float requiredPrecision = 0.8f;

		public event Action<Checkpoint> ParkingStarted;

		public bool IsInFinishZone
		{
			get { return ParkingPrecision > 0f; }
		}

		public float ParkingPrecision
		{
			get { return PreciseParkingFinish.Precision(transform, zoneRadius); }
		}

		public float RequiredPrecision
		{
			get { return requiredPrecision; }
		}

		protected override void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle") && ParkingStarted != null)
			{
				ParkingStarted(this);
			}
		}

		void Update()
		{
			if (!Visited && ParkingPrecision >= requiredPrecision)
			{
				Visit();
			}
		}
	}
}
