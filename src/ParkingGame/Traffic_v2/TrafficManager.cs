using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Keeps no more than maxActiveCars of its traffic cars active.
	/// </summary>
	public class TrafficManager : MonoBehaviour
	{
		public GameObject[] cars = new GameObject[0];
		public int maxActiveCars = 12;

		public static TrafficManager Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			Instance = null;
		}

		void Update()
		{
			for (int i = 0; i < cars.Length; i++)
			{
				cars[i].SetActive(i < maxActiveCars);
			}
		}
	}
}
