/*
 * Level element that also saves and restores the local position, rotation and scale of a fixed set
 * of child transforms, stored as a TransformValue array under "childrenTransforms".
 */
using UnityEngine;

namespace ParkingGame.Levels
{
	public class ObstacleWithChild : LevelElement
	{
		
		public Transform[] childTransforms;
		
		protected override void ElementParametersLoaded ()
		{			
			base.ElementParametersLoaded();
			// Needs both the dictionary and the key, or this line throws. Only as many entries as
			// both arrays share are applied, so extra saved values or extra children are skipped.
			TransformValue[] childrenTransfoms = (TransformValue[]) elementParameters["childrenTransforms"];
			for(int i = 0; i < childrenTransfoms.Length; i++)
			{				
				if(childTransforms.Length > i){
					childTransforms[i].localPosition = childrenTransfoms[i].Position;
					childTransforms[i].localRotation = Quaternion.Euler(childrenTransfoms[i].Rotation);
					childTransforms[i].localScale = childrenTransfoms[i].Scale;
				}
			}
		}
		
		protected override void ElementParametersSaving ()
		{			
			base.ElementParametersSaving();
			if(elementParameters == null)
				elementParameters = new System.Collections.Generic.Dictionary<object, object>();

			var childrenTransforms = new TransformValue[childTransforms.Length];
			for(int i = 0; i < childrenTransforms.Length; i++)
			{				
				childrenTransforms[i] = new TransformValue(childTransforms[i].localPosition, childTransforms[i].localRotation,childTransforms[i].localScale);
				
			}
			elementParameters ["childrenTransforms"] = childrenTransforms;
			
		}
	}
}
