/*
 * Device kinds; Unknown, at value 0, is the only one defined.
 */
namespace PM.Utils
{
	public enum PMDeviceType
	{
		Unknown
	}
}
