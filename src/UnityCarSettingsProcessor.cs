using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Applies a car settings text, one "field = value" a line, to the public fields of that name.
/// </summary>
public class UnityCarSettingsProcessor
{
    public void LoadSetting(string text, CarDynamics carDynamics)
    {
        foreach (var line in text.Split('\n'))
        {
            var parts = line.Split('=');
            if (parts.Length != 2)
            {
                continue;
            }
            FieldInfo field = carDynamics.GetType().GetField(parts[0].Trim(), BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
            {
                field.SetValue(carDynamics, Convert.ChangeType(parts[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
