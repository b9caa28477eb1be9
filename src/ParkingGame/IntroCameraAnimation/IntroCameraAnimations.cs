using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.IntroCameraAnimation
{
	/// <summary>
	/// The level's intro camera flight; Instance is null when the scene has none.
	/// </summary>
	public class IntroCameraAnimations : MonoBehaviour
	{
		public float duration = 3f;

		public static IntroCameraAnimations Instance { get; private set; }

		public event Action IntroCameraAnimationFinished;

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			Instance = null;
		}

		IEnumerator Start()
		{
			yield return new WaitForSeconds(duration);
			if (IntroCameraAnimationFinished != null)
			{
				IntroCameraAnimationFinished();
			}
		}
	}
}
