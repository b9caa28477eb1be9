/*
 * Level element carrying a collision penalty and a TriangleChecker object type; the type
 * round-trips through the parameter dictionary as an int under "myType".
 */
using UnityEngine;

namespace ParkingGame.Levels
{
	public class Obstacle : LevelElement 
	{
		
		public float collisionPenalty;
		
		public TriangleChecker.TypeOfObject myType;

		public virtual void ReactToCollision(Collision collision)
		{

		}
		
		
		protected override void ElementParametersLoaded ()
		{		
			base.ElementParametersLoaded ();
			// A missing dictionary or key leaves myType unchanged; the stored value must be a
			// boxed int.
			if(elementParameters != null && elementParameters.ContainsKey ("myType"))
				myType = (TriangleChecker.TypeOfObject) ((int)elementParameters["myType"]);	
		}
		
		protected override void ElementParametersSaving ()
		{			
			base.ElementParametersSaving ();
			if(elementParameters == null)
				elementParameters = new System.Collections.Generic.Dictionary<object, object>();
			
			elementParameters["myType"] = (int) myType;
		}
	}
}
