/*
 * Names the build platforms, from iOS to WebPlayer, as plain enum values.
 */
namespace PM.Settings
{
	public enum Platform
	{
		iOS,
		tvOS,
		Android,
		Amazon,
		Windows,
		WebPlayer
	}
}
