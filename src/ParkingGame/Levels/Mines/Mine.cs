/*
 * Level element that throws a vehicle once when it drives over it, then re-arms itself after four
 * seconds. The push is delegated to MineManager with this mine's position, force multiplier,
 * radius and upward modifier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Settings;
using ParkingGame.Gameplay;

namespace ParkingGame.Levels.Mines 
{
	public class Mine : LevelElement
	{
		
		private bool _canApplyForce = true;

		public float explosionForceMultiplier = 6f;

		public float explosionRadius = 5f;

		public float upwardsModifier = 3f;

		public bool CanApplyForce
		{
			get { return _canApplyForce; }
		}
		
		void OnTriggerEnter(Collider other)
		{
			// Mines do nothing while the game is paused or on the Baby difficulty.
			if (!ParkingGame.Gameplay.GameManager.Instance.IsPaused && 
			    GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby && 
			    other.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
			{
				Rigidbody rigidbody = null;
				// The rigidbody is looked up two parents above the touching collider first, then
				// on the collider itself.
				if (other.transform.parent != null && other.transform.parent.parent != null)
					rigidbody = other.transform.parent.parent.GetComponent<Rigidbody>();
				if(rigidbody == null)
					rigidbody = other.GetComponent<Rigidbody>();
				if(rigidbody != null)
				{
					if (_canApplyForce)
					{
						
						// Cleared before exploding, so further colliders entering during the four
						// seconds are ignored until ResetMe re-arms the mine.
						_canApplyForce = false;
						
						MineManager.Instance.Explode(transform.position, rigidbody, explosionForceMultiplier, explosionRadius, upwardsModifier);

						// Started by name, so this string must match the coroutine method's name.
						StartCoroutine("ResetMe");
					}
								
				}
				else
				{
					Debug.Log("Did not find rigidbody");
				}
				
				
			}
		}
		
		public IEnumerator ResetMe()
		{
			yield return new WaitForSeconds(4);

			ResetObjectState();
		}
		
		public override void ResetObjectState()
		{
			base.ResetObjectState();
			_canApplyForce = true;
		}
		

	}
}
