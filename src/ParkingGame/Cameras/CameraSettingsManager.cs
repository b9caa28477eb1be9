/*
 * Lazily created singleton that coordinates the outside car camera and the cabin camera. It keeps
 * the current relative position and camera type. After a vehicle loads, or after the intro
 * animation finishes when there is one, it wires up the scene's position buttons and sizes the
 * camera for the vehicle. Button presses, level calls and trigger elements move the camera using
 * per-vehicle outside settings or sensor transforms as targets. RegisterCarCam and
 * RegisterCabinCam must run before settings are applied, because most methods dereference
 * CarCamera and CabCamera. Changes are reported through CameraPositionChanged,
 * ExternalCameraPositionSet and cameraTypeChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.IntroCameraAnimation;
using ParkingGame.VehicleSettings;
using ParkingGame.Waypoints;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ParkingGame.Cameras
{
	public class CameraSettingsManager
	{
		#region Fields

		private CameraType currentType;
		public bool isInLockedState = false;
		/// <summary>
		/// Maps each position to its scene button, filled in InitButtonEvents; a later command with
		/// the same position replaces an earlier one, and a position with no entry leads to free
		/// mode.
		/// </summary>
		private readonly Dictionary<RelativeCameraPosition, CameraPositionCommand> buttons = new Dictionary<RelativeCameraPosition, CameraPositionCommand>();
		private RelativeCameraPosition currentPosition = RelativeCameraPosition.Back;

		#endregion

		#region Properties

		/// <summary>
		/// Car camera script.
		/// </summary>
		public CarCameras CarCamera { get; private set; }

		/// <summary>
		/// Cabin camera.
		/// </summary>
		public Camera CabCamera { get; private set; }

		/// <summary>
		/// Currently selected camera type (Outside, Cabin).
		/// </summary>
		public CameraType CurrentCamType {
			get { return currentType; }
			// Notifies cameraTypeChange on every assignment, even when the type is unchanged.
			private set
			{
				currentType = value;
				if (cameraTypeChange != null)
				{
					cameraTypeChange(currentType);
				}
			}
		}

		public RelativeCameraPosition CurrentCameraPosition 
		{ 
			get { return currentPosition; }
		}

		/// <summary>
		/// If true, forbids getting to top camera view.
		/// </summary>
		public bool BlockTopView { get; set; }

		/// <summary>
		/// Outside camera settings stored before the bus stop view is applied.
		/// </summary>
		public OutsideCameraSetting LastOutsideCameraSettings { get; set; }

		#endregion

		#region Singleton

		private static CameraSettingsManager instance;

		/// <summary>
		/// Runs Init now and again on every InstanceInit raise; Init does nothing while
		/// GameManager.Instance is null.
		/// </summary>
		private CameraSettingsManager()
		{
			GameManager.InstanceInit += Init;
			Init();
		}

		public static CameraSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CameraSettingsManager();
				}
				return instance;
			}
		}
		#endregion
		
		/// <summary>
		/// Subscribes to vehicle loading and creates the stored outside camera settings.
		/// </summary>
		void Init()
		{
			if (GameManager.Instance != null)
			{
				if (IntroCameraAnimations.Instance != null)
				{
					GameManager.Instance.VehicleLoaded += InitButtonEventsForIntroCamera;
				}
				else
				{
					GameManager.Instance.VehicleLoaded += InitButtonEvents;
				}
				// A fresh object on each Init, so previously stored bus-stop values are dropped.
				LastOutsideCameraSettings = new OutsideCameraSetting();
			}
			
		}

		public void RegisterCabinCam(Camera camera)
		{
			CabCamera = camera;
		}

		public void RegisterCarCam(CarCameras carCamera)
		{
			CarCamera = carCamera;
		}

		#region Methods

		/// <summary>
		/// Waits for the intro camera animation to finish before initializing button events.
		/// </summary>
		void InitButtonEventsForIntroCamera()
		{
			// One-shot handler: it unsubscribes itself and then waits for the intro animation
			// instead.
			GameManager.Instance.VehicleLoaded -= InitButtonEventsForIntroCamera;
			IntroCameraAnimations.Instance.IntroCameraAnimationFinished += IntroCameraAnimations_Instance_IntroCameraAnimationFinished;
		}

		void IntroCameraAnimations_Instance_IntroCameraAnimationFinished()
		{
			IntroCameraAnimations.Instance.IntroCameraAnimationFinished -= IntroCameraAnimations_Instance_IntroCameraAnimationFinished;
			
			InitButtonEvents();
		}

		/// <summary>
		/// Initializes button event after vehicle spawned.
		/// </summary>
		void InitButtonEvents()
		{
			GameManager.Instance.VehicleLoaded -= InitButtonEvents;
			// Each command's button forwards state changes to HandleButtonStateChange and is
			// indexed by its position.
			var posSwitchers = UnityEngine.Object.FindObjectsOfType(typeof(CameraPositionCommand));
			if (posSwitchers != null)
			{
				foreach (var posSwitcher in posSwitchers)
				{
					var cameraPositionCommand = (CameraPositionCommand)posSwitcher; 
					cameraPositionCommand.button.StateChange += HandleButtonStateChange;
					buttons[cameraPositionCommand.cameraPosition] = cameraPositionCommand;
				}
			}
			// Applied now; without an intro animation it is also re-applied on each later vehicle
			// load, because this handler has already unsubscribed itself.
			InitSettings();
			if (IntroCameraAnimations.Instance == null)
			{
				GameManager.Instance.VehicleLoaded += InitSettings;
			}
		}

		/// <summary>
		/// Initializes camera settings.
		/// </summary>
		void InitSettings()
		{
			SetOutsideCameraPosition(RelativeCameraPosition.Back);
			// Finds the two largest of the three half-extents. Example (1, 0.8, 2.5): after i=0
			// the largest is 1; after i=1 the second is 0.8; after i=2 the largest is 2.5 and the
			// second 1, giving sqrt(6.25+1)+0.5 ≈ 3.19.
			var longestSize1 = float.MinValue;
			var longestSize2 = float.MinValue;
			var vehicleExtends = GameManager.Instance.VehicleSize.totalBounds.extents;
			for (var i = 0; i < 3; i++)
			{
				if (vehicleExtends[i] > longestSize1)
				{
					longestSize2 = longestSize1;
					longestSize1 = vehicleExtends[i];
				}
				else if (vehicleExtends[i] > longestSize2)
				{
					longestSize2 = vehicleExtends[i];
				}
			}
			CarCamera.distanceMin = Mathf.Sqrt(longestSize1 * longestSize1 + longestSize2 * longestSize2) + 0.5f;
			CarCamera.distanceMax = VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideMaxDistance;
			// Snaps into place only when no intro animation exists.
			if (IntroCameraAnimations.Instance == null)
			{
				CarCamera.SetInPlaceImmediately();
			}
			SetCameraType(CameraType.Outside);
		}

		/// <summary>
		/// Changes button state by new position.
		/// </summary>
		void SetButtonState()
		{
			CameraPositionCommand btn;
			if (buttons.TryGetValue(currentPosition, out btn))
			{
				btn.button.defaultState = true;
				btn.button.State = true;
			}
			else
			{
				SetFreeMoveMode();
			}
		}

		void HandleButtonStateChange(bool arg1, SwitchButton arg2)
		{
			// Only a button turning on has an effect; turning off is ignored.
			if (arg1)
			{
				CameraPositionCommand button = arg2.GetComponent<CameraPositionCommand>();
				currentPosition = button.cameraPosition;
				SetCameraType(button.cameraType);

				// Cabin buttons only switch camera type; outside buttons also apply that
				// position's parameters.
				if (button.cameraType == CameraType.Outside)
				{
					SetCameraPosition(currentPosition);
				}
				OnCameraPositionChanged(currentPosition, CurrentCamType);
			}
		}

		public RelativeCameraPosition getCameraCurrentMode()
		{
			return this.currentPosition;
		}

		public bool IsInFreeMode()
		{
			return currentPosition == RelativeCameraPosition.Free;
		}

		/// <summary>
		/// Change position state to Free.
		/// </summary>
		void SetFreeMoveMode()
		{
			// While locked, position and target stay unchanged.
			if (isInLockedState)
				return;
			
			currentPosition = RelativeCameraPosition.Free;
			if (GameManager.Instance != null && GameManager.Instance.Vehicle != null)
			{
				var centerSensor =
					GameManager.Instance.Vehicle.Sensors == null
						? null
						: GameManager.Instance.Vehicle.Sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Center);
				// Targets the center sensor when the vehicle has one, otherwise the vehicle's root
				// transform.
				CarCamera.target = centerSensor == null ? GameManager.Instance.Vehicle.transform : centerSensor.transform;

				// In outside view, the first button found on is switched off through
				// SetStateWithoutEvent, leaving no position button lit in free mode.
				if (!CabCamera.enabled)
				{
					foreach (var button in buttons.Values)
					{
						if (button.button.State)
						{
							button.button.SetStateWithoutEvent(false);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Change camera type as inside or external.
		/// </summary>
		/// <param name="cameraType">Camera type for change.</param>
		public void ChangeCameraType(CameraType cameraType)
		{
			SetCameraType(cameraType);
			// Always reports Back as the position, whatever the current position is.
			OnCameraPositionChanged(RelativeCameraPosition.Back, cameraType);
		}

		public void SetCameraType(CameraType cameraType)
		{
			// Any other enum value leaves both cameras as they are but is still stored as the
			// current type.
			switch (cameraType)
			{
			case CameraType.Outside:
				CarCamera.camera.enabled = true;
				CabCamera.enabled = false;
				break;
			case CameraType.Cabin:
				CarCamera.camera.enabled = false;
				CabCamera.enabled = true;
				break;
			}
			CurrentCamType = cameraType;
		}

		public Camera GetCurrentCamera()
		{
			switch (CurrentCamType)
			{
			case CameraType.Outside:
				return CarCamera.camera;
			case CameraType.Cabin:
				return CabCamera;
			}
			// Returns null for any type other than Outside or Cabin.
			return null;
		}

		/// <summary>
		/// Setup outside camera position (called from levels).
		/// </summary>
		/// <param name="position">New position to look at.</param>
		public void SetOutsideCameraPosition(RelativeCameraPosition position)
		{
			// Called by CameraSettingsCollider to enter and leave its view; the position is stored
			// before the button lookup.
			currentPosition = position;
			CameraPositionCommand btn;
			if (buttons.TryGetValue(currentPosition, out btn))
			{
				btn.button.defaultState = true;
				btn.button.State = true;
			}
			else
			{
				SetFreeMoveMode();
			}
		}

		/// <summary>
		/// Set camera position.
		/// </summary>
		/// <param name="position">New camera position.</param>
		public void SetCameraPosition(RelativeCameraPosition position)
		{
			if (position != RelativeCameraPosition.Free)
			{
				var pos = position;
				// With reversed steering, Left and Right swap and other positions stay. Example:
				// Left is stored and looked up as Right, while ExternalCameraPositionSet still
				// receives Left.
				if (PlayerInput.Instance.ReverseSteering)
				{
					if (position == RelativeCameraPosition.Left || position == RelativeCameraPosition.Right)
						pos = (position == RelativeCameraPosition.Left) ? RelativeCameraPosition.Right : RelativeCameraPosition.Left;
				}
				currentPosition = pos;
				// Uses the first entry in the vehicle's outside camera list whose position
				// matches.
				var cameraSetting =
					VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideCameraPositions.FirstOrDefault(
						x => x.RelativePosition == pos);
				SetCameraParameters(cameraSetting);
			}
			else
			{
				SetFreeMoveMode();
			}
			OnExternalCameraPositionSet(position);
		}

		void SetCameraParameters(OutsideCameraSetting cameraSetting)
		{
			CarCamera.yawAngle = cameraSetting.YawAngle;
			CarCamera.distance = cameraSetting.Distance;
			CarCamera.pitchAngle = cameraSetting.PitchAngle;
			CarCamera.target = SelectCameraTarget(cameraSetting.Target);
			CarCamera.OnDistanceChanged(true);
		}

		/// <summary>
		/// Setup camera position for particular level.
		/// </summary>
		/// <param name="cameraSetting">Camera setting with specific params.</param>
		public void ForceCameraPosition(OutsideCameraSetting cameraSetting)
		{
			// Syncs the buttons, or free mode, to the given position, then applies the passed
			// parameters directly instead of looking them up per vehicle.
			currentPosition = cameraSetting.RelativePosition;
			SetButtonState();
			SetCameraParameters(cameraSetting);
		}
		
		public Transform SelectCameraTarget(CameraTarget camTarget)
		{
			// Defaults to the vehicle root; each case replaces it only when its target is found,
			// and a null sensor array counts as empty.
			var transform = GameManager.Instance.Vehicle.transform;
			var sensors = GameManager.Instance.Vehicle.Sensors ?? new CarSensor[0];
			switch (camTarget)
			{
				case CameraTarget.Trailer:
					if (GameManager.Instance.Trailers != null)
					{
						// Uses the last trailer in the array.
						transform = GameManager.Instance.Trailers[GameManager.Instance.Trailers.Length - 1].transform;
					}

					break;
				case CameraTarget.SensorCenter:
					var centerSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Center);
					if (centerSensor != null)
					{
						transform = centerSensor.transform;
					}

					break;
				case CameraTarget.SensorFront:
					var frontSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Front);
					if (frontSensor != null)
					{
						transform = frontSensor.transform;
					}

					break;
				case CameraTarget.SensorBack:
					var backSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Back);
					if (backSensor != null)
					{
						transform = backSensor.transform;
					}

					break;
				case CameraTarget.SensorLeft:
					var leftSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Left);
					if (leftSensor != null)
					{
						transform = leftSensor.transform;
					}

					break;
				case CameraTarget.SensorRight:
					var rightSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Right);
					if (rightSensor != null)
					{
						transform = rightSensor.transform;
					}

					break;
				case CameraTarget.BusStop:
					// Requires the active waypoint to be a BusStop; otherwise the cast throws
					// InvalidCastException.
					transform = ((BusStop)WaypointManager.Instance.ActiveWaypoint).CamPos;
					break;
				case CameraTarget.SensorBonnet:
					var bonnetSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Bonnet);
					if (bonnetSensor != null)
					{
						transform = bonnetSensor.transform;
					}

					break;

			}
			return transform;
		}

		#endregion

		#region Events

		/// <summary>
		/// Event called when camera position or camera type changed.
		/// </summary>
		public event Action<RelativeCameraPosition, CameraType> CameraPositionChanged;

		void OnCameraPositionChanged(RelativeCameraPosition position, CameraType type)
		{
			if (CameraPositionChanged != null)
			{
				CameraPositionChanged(position, type);
			}
		}

		/// <summary>
		/// A public delegate field, not an event, invoked from the CurrentCamType setter.
		/// </summary>
		public Action<CameraType> cameraTypeChange;

		public event Action<RelativeCameraPosition> ExternalCameraPositionSet;

		void OnExternalCameraPositionSet(RelativeCameraPosition position)
		{
			if (ExternalCameraPositionSet != null)
			{
				ExternalCameraPositionSet(position);
			}
		}

		#endregion

		/// <summary>
		/// Sets the camera for bus stop.
		/// </summary>
		public void SetCameraForBusStop()
		{
			// Only yaw, distance and pitch are stored before the bus stop's view is applied; the
			// previous target is not stored.
			var busStop = ((BusStop)WaypointManager.Instance.ActiveWaypoint);
			LastOutsideCameraSettings.YawAngle = CarCamera.yawAngle;
			LastOutsideCameraSettings.Distance = CarCamera.distance;
			LastOutsideCameraSettings.PitchAngle = CarCamera.pitchAngle;
			
			CarCamera.yawAngle = busStop.busOutsideCameraYaw;
			CarCamera.distance = busStop.busOutsideCameraDistance;
			CarCamera.pitchAngle = busStop.busOutsideCameraPich;
			CarCamera.target = SelectCameraTarget(CameraTarget.BusStop);
			
			CarCamera.OnDistanceChanged(true);
		}
	}
}
