using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

namespace PM.Utils
{
    /// <summary>
    /// The plug-in manager's remote parameters. The remote configuration service is not rebuilt:
    /// Resources/PluginParameters stands in for it.
    /// </summary>
    public static class PluginManager
    {
        private static Dictionary<string, object> parameters;

        /// <summary>
        /// The parameter's text; "" when the name is absent.
        /// </summary>
        public static string GetParameter(string name)
        {
            if (parameters == null)
            {
                parameters = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("PluginParameters").text);
            }
            object value;
            return parameters.TryGetValue(name, out value) ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// The device's two-letter region.
        /// </summary>
        public static string GetDeviceLocalization()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
    }
}
