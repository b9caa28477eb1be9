using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Records the vehicle's place at each frame of play, so a finished level can be replayed.
	/// </summary>
	public class GameStateRecorder : MonoBehaviour
	{
		private readonly List<float> times = new List<float>();
		private readonly List<Vector3> positions = new List<Vector3>();
		private readonly List<Quaternion> rotations = new List<Quaternion>();
		private bool recording;

		public static GameStateRecorder Instance { get; private set; }

		public float recordingStartTime
		{
			get { return times.Count == 0 ? 0f : times[0]; }
		}

		public float recordingEndTime
		{
			get { return times.Count == 0 ? 0f : times[times.Count - 1]; }
		}

		void Awake()
		{
			Instance = this;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			GameManager.Instance.GameFinished += HandleGameFinished;
		}

		void OnDestroy()
		{
			Instance = null;
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				GameManager.Instance.GameFinished -= HandleGameFinished;
			}
		}

		void HandleLevelLoaded()
		{
			times.Clear();
			positions.Clear();
			rotations.Clear();
			recording = true;
		}

		void HandleGameFinished()
		{
			recording = false;
		}

		void Update()
		{
			if (recording && !GameManager.Instance.IsPaused)
			{
				times.Add(GameManager.Instance.ElapsedTime);
				positions.Add(GameManager.Instance.Vehicle.transform.position);
				rotations.Add(GameManager.Instance.Vehicle.transform.localRotation);
			}
		}

		/// <summary>
		/// Puts back the last state recorded at or before t, within the recording, and sets the
		/// game's elapsed time to t.
		/// </summary>
		public void SetTime(float t)
		{
			t = Mathf.Clamp(t, recordingStartTime, recordingEndTime);
			int i = times.FindLastIndex(x => x <= t);
			if (i >= 0)
			{
				GameManager.Instance.Vehicle.transform.position = positions[i];
				GameManager.Instance.Vehicle.transform.localRotation = rotations[i];
			}
			GameManager.Instance.ElapsedTime = t;
		}
	}
}
