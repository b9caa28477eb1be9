using PM.Utils;

public static class PluginManagerUtil
{
    /// <summary>
    /// The remote parameter as a bool; defaultValue when it is absent or not a bool.
    /// </summary>
    public static bool GetRemoteParamBool(string name, bool defaultValue)
    {
        bool value;
        return bool.TryParse(PluginManager.GetParameter(name), out value) ? value : defaultValue;
    }
}
