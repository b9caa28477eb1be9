using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The level's waypoints in driving order; the active one is the first not yet visited.
	/// </summary>
	public class WaypointManager : MonoBehaviour
	{
		public List<Waypoint> Waypoints = new List<Waypoint>();

		public static WaypointManager Instance { get; private set; }

		public Waypoint ActiveWaypoint
		{
			get { return Waypoints.Find(x => !x.Visited); }
		}

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			Instance = null;
		}
	}
}
