/*
 * Each frame, rotates the transform from the dpad axes. Yaw is added onto the current local Y
 * angle. Pitch accumulates in rotationY, is clamped to minimumY..maximumY and is applied as a
 * negative X angle. MouseX mode turns yaw only and MouseY mode pitch only.
 */
using UnityEngine;

/// MouseLook rotates the transform based on the axes of a DynamicDpad on the same object.
/// Minimum and Maximum Y values constrain the vertical rotation.
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	/// <summary>
	/// Pitch is kept here rather than read back from localEulerAngles, which reports 0..360, so a
	/// tilt of -10 would read as 350 and clamp wrongly.
	/// </summary>
	float rotationY = 0F;
    DynamicDpad dpad;

    private void Awake()
    {
        dpad = gameObject.GetComponent<DynamicDpad>();
    }
	
	void Update ()
	{

		if (axes == RotationAxes.MouseXAndY)
		{
            float rotationX = 0;
            // With no dpad, rotationX stays 0, so the next line still sets yaw to 0 every frame.
            if (dpad != null)
            {
                rotationX = transform.localEulerAngles.y + dpad.Axes.x * sensitivityX;
				
                rotationY += dpad.Axes.y * sensitivityY;
            }
            
            // For example, with limits of -60 and 60, an accumulated 70 becomes 60, and X becomes
            // -60.
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
            if (dpad != null)
            {
                transform.Rotate(0, dpad.Axes.x * sensitivityX, 0);
            }
		}
		else
		{
            if (dpad != null)
            {
                rotationY += dpad.Axes.y * sensitivityY;
            }

			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
