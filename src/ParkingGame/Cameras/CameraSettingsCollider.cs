/*
 * While a vehicle or the camera is inside this trigger, this element replaces the car camera's
 * pitch limits and maximum distance with its own values. It first stores the camera's previous
 * state and writes it back once both have left, or when the game finishes or restarts. isSaved
 * pairs each save with one restore. carCounter tracks how many vehicle colliders are inside.
 * Subscriptions to GameManager events wait until GameManager exists. The four limits are stored in
 * and read from elementParameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ParkingGame.Cameras
{
	public class CameraSettingsCollider : NestedLevelElement
	{
		public float heightMax;
		public float pitchAngleMin;
		public float pitchAngleMax;
		public float distanceMax;
		/// <summary>
		/// Camera values captured by SaveSettings and written back by RestoreToSavedSettings; they
		/// only mean something while isSaved is true.
		/// </summary>
		private float heightTemp, heightTempMax;
		private float pitchAngleTemp, pitchAngleTempMin, pitchAngleTempMax;
		private float distanceTemp, distanceTempMin, distanceTempMax;
		/// <summary>
		/// True from SaveSettings until the matching RestoreToSavedSettings; it stops a second save
		/// from overwriting the stored values with this element's own overrides.
		/// </summary>
		private bool isSaved;

		private Collider currentCarTrigger;
		private Collider currentCameraTrigger;
		/// <summary>
		/// A vehicle with several colliders enters once per collider, so the vehicle counts as gone
		/// only when this returns to zero; it is reset on level load.
		/// </summary>
		private int carCounter = 0;
		/// <summary>
		/// Position at save time; only Center is switched to Back on entry and back to Center on
		/// restore.
		/// </summary>
		private RelativeCameraPosition cameraEntrancePosition;
		private int vehicleLayer;
		private int cameraLayer;
		
		protected override void Awake()
		{
			base.Awake ();
			cameraLayer = LayerMask.NameToLayer("Camera");
			vehicleLayer = LayerMask.NameToLayer("Vehicle");
			// Before GameManager exists, subscription waits for InstanceInit; otherwise it happens
			// now.
			if (GameManager.Instance == null)
			{
				GameManager.InstanceInit += HandleInstanceInit;
			}
			else
			{
				HandleInstanceInit();
			}
		}

		protected override void OnDestroy()
		{
			GameManager.InstanceInit -= HandleInstanceInit;
			if (GameManager.Instance != null)
			{
				GameManager.Instance.GameFinished -= HandleGameFinished;
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				GameManager.Instance.GameRestart -= HandleGameFinished;
			}
			base.OnDestroy();
		}

		void HandleInstanceInit()
		{
			// Removes itself first so later InstanceInit raises add no duplicate game-event
			// handlers.
			GameManager.InstanceInit -= HandleInstanceInit;
			GameManager.Instance.GameFinished += HandleGameFinished;
			GameManager.Instance.GameRestart += HandleGameFinished;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		void HandleGameFinished()
		{
			// Cancels pending delayed save or restore coroutines so they cannot act after this
			// restore.
			StopAllCoroutines ();
			if (isSaved)
			{
				RestoreToSavedSettings();
			}
		}

		void HandleLevelLoaded()
		{
			carCounter = 0;
		}
		
		void OnTriggerEnter(Collider other)
		{
			// Only vehicle-layer and camera-layer colliders matter; any other layer returns early.
			var cameraLayerCheck = other.gameObject.layer == cameraLayer;
			var carLayerCheck = other.gameObject.layer == vehicleLayer;
			if (carLayerCheck)
			{
				currentCarTrigger = other;
				carCounter++;
			}
			else if (cameraLayerCheck)
			{
				currentCameraTrigger = other;
			}
			else
			{
				return;
			}
			
			// A vehicle entry saves at once; a camera entry waits 0.5 s in waitEntrance, which
			// saves only if the camera is still inside and nothing was saved meanwhile.
			if ( carLayerCheck && !isSaved)
			{
				SaveSettings();
			}
			else
			{
				StartCoroutine(waitEntrance());
			}
		}

		IEnumerator waitEntrance()
		{
			yield return new WaitForSeconds(0.5f);
			if (currentCameraTrigger != null && !isSaved)
			{
				SaveSettings();
			}
		}
		
		IEnumerator waitExit()
		{
			yield return new WaitForSeconds(0.5f);
			// Restores only if vehicle and camera are both still out after 0.5 s; a re-entry
			// within that time sets a trigger again and skips it.
			if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
			{
				RestoreToSavedSettings();
			}
		}

		IEnumerator delay()
		{
			yield return new WaitForSeconds(0.3f);

			if (currentCameraTrigger != null && !isSaved)
			{
				SaveSettings();
			}
		}

		IEnumerator delayExit()
		{
			yield return new WaitForSeconds(0.3f);
			
			if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
			{
				RestoreToSavedSettings();
			}
		}


		void OnTriggerExit(Collider other)
		{
			var cameraLayerCheck = other.gameObject.layer == cameraLayer;
			var carLayerCheck = other.gameObject.layer == vehicleLayer;
			if(carLayerCheck)
			{
				// Example: two vehicle colliders enter (count 2), one leaves (count 1), so the
				// vehicle still counts as inside.
				carCounter--;
				if (carCounter == 0)
				{
				currentCarTrigger = null;
				}
			}
			else if(cameraLayerCheck)
			{
				currentCameraTrigger = null;
			}
			else
			{
				return;
			}
			
			// A vehicle exit restores immediately, while a camera exit restores only after the 0.5
			// s waitExit check.
			if (currentCameraTrigger == null && currentCarTrigger == null && isSaved)
			{
				if (carLayerCheck)
				{
					RestoreToSavedSettings();
				}
				else if (currentCameraTrigger == null && currentCarTrigger == null)
				{
					StartCoroutine(waitExit());
				}
			}
		}

		void SaveSettings()
		{
			CameraSettingsManager.Instance.BlockTopView = true;
			isSaved = true;

			// Current pitch and distance are kept as well as the limits, so a restore also undoes
			// any tilt or zoom made inside.
			distanceTemp = CameraSettingsManager.Instance.CarCamera.distance;
			pitchAngleTemp = CameraSettingsManager.Instance.CarCamera.pitchAngle;
			pitchAngleTempMin = CameraSettingsManager.Instance.CarCamera.pitchAngleMin;
			pitchAngleTempMax = CameraSettingsManager.Instance.CarCamera.pitchAngleMax;
			distanceTempMin = CameraSettingsManager.Instance.CarCamera.distanceMin;
			distanceTempMax = CameraSettingsManager.Instance.CarCamera.distanceMax;
			cameraEntrancePosition = CameraSettingsManager.Instance.CurrentCameraPosition;
			if(cameraEntrancePosition == RelativeCameraPosition.Center)
				CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
			CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleMin;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleMax;
			CameraSettingsManager.Instance.CarCamera.distanceMax = distanceMax;
		}

		void RestoreToSavedSettings()
		{
			CameraSettingsManager.Instance.BlockTopView = false;
			if(cameraEntrancePosition == RelativeCameraPosition.Center)
				CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Center);

			CameraSettingsManager.Instance.CarCamera.pitchAngle = pitchAngleTemp;
			CameraSettingsManager.Instance.CarCamera.distance = distanceTemp;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleTempMin;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleTempMax;
			CameraSettingsManager.Instance.CarCamera.distanceMin = distanceTempMin;
			CameraSettingsManager.Instance.CarCamera.distanceMax = distanceTempMax;
			// Cleared last so the next entry can save again.
			isSaved = false;
		}
		protected override void ElementParametersLoaded () 
		{
			base.ElementParametersLoaded ();
			// Each value is unboxed straight to float; a missing key throws KeyNotFoundException
			// and a non-float value throws InvalidCastException.
			if (elementParameters != null)
			{
				heightMax = (float)elementParameters ["heightMax"];
				pitchAngleMin = (float)elementParameters["pitchAngleMin"];
				pitchAngleMax = (float)elementParameters["pitchAngleMax"];
				distanceMax = (float)elementParameters["distanceMax"];
			}
		}

		protected override void ElementParametersSaving () 
		{
			base.ElementParametersSaving ();
			// Creates the dictionary when absent, then writes the four keys that
			// ElementParametersLoaded reads back.
			if (elementParameters == null)
			{
				elementParameters = new Dictionary<object, object> ();
			}
			elementParameters ["heightMax"] = heightMax;
			elementParameters ["pitchAngleMin"] = pitchAngleMin;
			elementParameters ["pitchAngleMax"] = pitchAngleMax;
			elementParameters ["distanceMax"] = distanceMax;
		}
	}
}
