using System;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A point of the route, visited when the vehicle reaches it.
	/// </summary>
	public class Waypoint : MonoBehaviour
	{
		public event Action<Waypoint> WaypointVisited;

		public bool Visited { get; private set; }

		protected void Visit()
		{
			if (Visited)
			{
				return;
			}
			Visited = true;
			if (WaypointVisited != null)
			{
				WaypointVisited(this);
			}
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
			{
				Visit();
			}
		}
	}
}
