/*
 * Serializable Unity asset holding Android build flags and one separate list of plugin
 * configurations per target platform, so the same plugin can be set up differently on each
 * platform.
 */
namespace PM.Settings
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;


	[Serializable]
	public class EnabledPlugins : ScriptableObject
	{
		public bool enableMultidex;
		public bool disableBackup;

		public List<PluginConfig> iOSPlugins = new List<PluginConfig>();
		public List<PluginConfig> tvOSPlugins = new List<PluginConfig>();
		public List<PluginConfig> androidPlugins = new List<PluginConfig>();
	    public List<PluginConfig> amazonPlugins = new List<PluginConfig>();
        public List<PluginConfig> windowsPlugins = new List<PluginConfig>();
		public List<PluginConfig> webplayerPlugins = new List<PluginConfig>();
		/// <summary>
		/// New assets start at 27, but an asset that was already saved keeps its own stored value.
		/// </summary>
		public int sdkTargetVersion = 27;
	}
}
