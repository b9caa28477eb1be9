namespace ParkingGame.Cameras
{
	public class PlayerInput : MonoBehaviourSingleton<PlayerInput>
	{
		/// <summary>
		/// Steering reversed, as when driving backwards with the rear view.
		/// </summary>
		public bool ReverseSteering { get; set; }
	}
}
