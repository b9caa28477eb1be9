/*
 * Unity asset that describes one plugin apart from any platform: its id, name, define symbol, and
 * the platforms that support it, enable it by default or require it.
 */
namespace PM.Settings
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[Serializable]
	public class PluginDefinition : ScriptableObject
	{
		public int referenceCount;

		public int uniqueDefinitionId;

		public string name = string.Empty;

		[Obsolete("This value is unused")]
		public string path = string.Empty;

		public string disableDefine = string.Empty;

		/// <summary>
		/// Defaults to 1, while PluginConfig's own defaultInitValue defaults to 3.
		/// </summary>
		public int defaultInitValue = 1;

		public string tag = string.Empty;
		public bool isAndroidLibrary = true;

		public List<Platform> supportedPlatforms = new List<Platform>();
		public List<Platform> defaultPlatforms = new List<Platform>();
		public List<Platform> requiredOnPlatforms = new List<Platform>();
	}
}
