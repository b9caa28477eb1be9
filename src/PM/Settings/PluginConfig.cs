/*
 * One platform's entry for a plugin: it links a shared PluginDefinition with that platform's
 * enabled state, required flag and cached name and id.
 */
namespace PM.Settings
{
	using System;
	using UnityEngine;

	[Serializable]
	public class PluginConfig
	{
		public PluginDefinition pluginDefinition;
		public bool isEnabled;

		public string cachedName;
		public string tag;

		public bool isRequired;

		public int cachedPluginId;

		public bool stagedToRemove;

		public int defaultInitValue = 3;
	}
}
