using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Outside camera orbiting its target at distance, turned by yawAngle and pitchAngle, each kept
	/// within its limits. It moves toward that place each frame. It registers itself and the
	/// cabin camera with CameraSettingsManager.
	/// </summary>
	public class CarCameras : MonoBehaviour
	{
		public Transform target;
		public Camera camera;
		public Camera cabinCamera;
		public float distance = 8f;
		public float pitchAngle = 20f;
		public float yawAngle;
		public float pitchAngleMin = 5f;
		public float pitchAngleMax = 80f;
		public float distanceMin = 3f;
		public float distanceMax = 20f;
		public float followSpeed = 5f;

		void Awake()
		{
			if (camera == null)
			{
				camera = GetComponent<Camera>();
			}
			CameraSettingsManager.Instance.RegisterCarCam(this);
			CameraSettingsManager.Instance.RegisterCabinCam(cabinCamera);
		}

		void Update()
		{
			if (target != null)
			{
				transform.position = transform.position + (PlaceFor() - transform.position) * Mathf.Clamp(Time.deltaTime * followSpeed, 0f, 1f);
			}
		}

		public void SetInPlaceImmediately()
		{
			transform.position = PlaceFor();
		}

		/// <summary>
		/// Clamps the distance to its limits; immediate puts the camera in place now.
		/// </summary>
		public void OnDistanceChanged(bool immediate)
		{
			distance = Mathf.Clamp(distance, distanceMin, distanceMax);
			if (immediate)
			{
				SetInPlaceImmediately();
			}
		}

		Vector3 PlaceFor()
		{
			pitchAngle = Mathf.Clamp(pitchAngle, pitchAngleMin, pitchAngleMax);
			distance = Mathf.Clamp(distance, distanceMin, distanceMax);
			transform.localRotation = Quaternion.Euler(pitchAngle, yawAngle, 0f);
			return target.position + transform.localRotation * new Vector3(0f, 0f, -distance);
		}
	}
}
