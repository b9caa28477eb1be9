using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A bus stop on the route, with the outside camera's view of it.
	/// </summary>
	public class BusStop : Waypoint
	{
		public Transform CamPos;
		public float busOutsideCameraYaw;
		public float busOutsideCameraDistance;
		public float busOutsideCameraPich;
	}
}
