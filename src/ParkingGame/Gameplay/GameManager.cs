using System;
using System.Collections;
using System.Linq;
using ParkingGame.Levels;
using ParkingGame.Waypoints;
using Settings;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Runs a level of the game scene: its clock, penalties and finish.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		public float timeLimit = 120f;

		private bool finished;

		public static GameManager Instance { get; private set; }

		/// <summary>
		/// Raised in Awake, once Instance is set.
		/// </summary>
		public static event Action InstanceInit;

		public event Action LevelLoaded;
		public event Action VehicleLoaded;
		public event Action GameFinished;
		public event Action GameRestart;

		public float ElapsedTime { get; set; }

		public float PenaltyTime { get; set; }

		public float TimeLeft
		{
			get { return Mathf.Max(0f, timeLimit - ElapsedTime); }
		}

		public bool IsPaused { get; set; }

		public IParkingPoint FinishMonitor { get; private set; }

		public Car Vehicle { get; private set; }

		public VehicleSize VehicleSize
		{
			get { return Vehicle.GetComponent<VehicleSize>(); }
		}

		/// <summary>
		/// The level's trailers; null when there are none.
		/// </summary>
		public CarDynamics[] Trailers { get; private set; }

		public CarDynamics Trailer
		{
			get { return Trailers == null ? null : Trailers[0]; }
		}

		void Awake()
		{
			Instance = this;
			if (InstanceInit != null)
			{
				InstanceInit();
			}
		}

		/// <summary>
		/// The first load waits one frame, until every script of the scene has started.
		/// </summary>
		IEnumerator Start()
		{
			yield return null;
			LoadLevel();
		}

		void OnDestroy()
		{
			Instance = null;
		}

		/// <summary>
		/// (Re)starts the level in place.
		/// </summary>
		public void LoadLevel()
		{
			GameSettings.Instance.loadedLevelSettings = new Settings.LevelSettings(GameSettings.Instance.levelSettings);
			ElapsedTime = 0f;
			PenaltyTime = 0f;
			finished = false;
			foreach (var element in LevelElementManager.Instance.Elements.ToArray())
			{
				element.ResetObjectState();
			}
			Vehicle = (Car)FindObjectOfType(typeof(Car));
			FinishMonitor = (PreciseParkingFinish)FindObjectOfType(typeof(PreciseParkingFinish));
			var trailers = ((CarDynamics[])FindObjectsOfType(typeof(CarDynamics))).Where(x => x.gameObject != Vehicle.gameObject).ToArray();
			Trailers = trailers.Length == 0 ? null : trailers;
			Raise(LevelLoaded);
			Raise(VehicleLoaded);
		}

		public void RestartGame()
		{
			Raise(GameRestart);
			LoadLevel();
		}

		void Update()
		{
			if (finished || IsPaused)
			{
				return;
			}
			ElapsedTime += Time.deltaTime;
			if (TimeLeft == 0f || (FinishMonitor != null && FinishMonitor.IsInFinishZone && FinishMonitor.ParkingPrecision >= FinishMonitor.RequiredPrecision))
			{
				finished = true;
				Raise(GameFinished);
			}
		}

		static void Raise(Action action)
		{
			if (action != null)
			{
				action();
			}
		}
	}
}
