using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Holds the camera that pointer drags steer.
	/// </summary>
	public class DragObserver : MonoBehaviour
	{
		public Camera Cam;

		public static DragObserver Instance { get; private set; }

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
