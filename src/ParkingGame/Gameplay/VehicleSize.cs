using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class VehicleSize : MonoBehaviour
	{
		/// <summary>
		/// Bounds of all the vehicle's renderers.
		/// </summary>
		public Bounds totalBounds
		{
			get { return Util.CalculateObjectBounds(gameObject); }
		}
	}
}
