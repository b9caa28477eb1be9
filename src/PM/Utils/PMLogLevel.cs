/*
 * Log levels with explicit values, from LOW 0 to HIGH 2.
 */
namespace PM.Utils
{
	public enum PMLogLevel
	{
		LOW = 0,
		NORMAL = 1,
		HIGH = 2
	}
}
