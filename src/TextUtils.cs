using System.Globalization;

public static class TextUtils
{
    /// <summary>
    /// Minutes, seconds and hundredths: 83.456 gives "1:23.46".
    /// </summary>
    public static string TimeFormater(float seconds)
    {
        int hundredths = (int)System.Math.Round(seconds * 100f);
        return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }

    /// <summary>
    /// Thousands grouped with commas: 12500 gives "12,500".
    /// </summary>
    public static string IntFormater(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
