/*
 * Copies this object's local position, rotation and scale into a TransformValue, and writes one
 * back.
 */
using UnityEngine;

namespace ParkingGame.Levels
{
	public class SerializableTransform : MonoBehaviour
	{
		/// <summary>
		/// Reads and sets the local transform.
		/// </summary>
		public TransformValue TransformValue
		{
			get { return new TransformValue(transform.localPosition, transform.localRotation, transform.localScale); }
			set
			{
				transform.localPosition = value.Position;
				// TransformValue keeps Euler degrees, so the rotation is rebuilt as a quaternion
				// here.
				transform.localRotation = Quaternion.Euler(value.Rotation);
				transform.localScale = value.Scale;
			}
		}
	}
}
