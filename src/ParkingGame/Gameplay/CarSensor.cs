using ParkingGame.Cameras;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// A point on the vehicle that cameras can look at.
	/// </summary>
	public class CarSensor : MonoBehaviour
	{
		public RelativeCameraPosition relativePosition;
	}
}
