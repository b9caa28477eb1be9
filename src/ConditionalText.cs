using UnityEngine;

/// <summary>
/// texts[i] is shown for a value under thresholds[i]; the last text for any larger value.
/// </summary>
public class ConditionalText : MonoBehaviour
{
    public float[] thresholds = new float[0];
    public string[] texts = new string[0];

    public string GetText(float value)
    {
        for (int i = 0; i < thresholds.Length; i++)
        {
            if (value < thresholds[i])
            {
                return texts[i];
            }
        }
        return texts[texts.Length - 1];
    }
}
