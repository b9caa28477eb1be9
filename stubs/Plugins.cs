// Stand-ins for the outside plug-ins that the scripts use: the sprite kit (exSprite,
// exSpriteFont), Prime31's AbstractManager, MiniJSON and the car physics (CarDynamics). None is
// served by a package registry; see README.md.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>Sprite component of the sprite kit.</summary>
public class exSprite : MonoBehaviour
{
    public Vector2 scale = Vector2.one;
    public Color color = new Color(1, 1, 1);
}

/// <summary>Text sprite of the sprite kit; Commit shows the text that was set.</summary>
public class exSpriteFont : MonoBehaviour
{
    public string text;
    public string shownText;

    public void Commit()
    {
        shownText = text;
    }
}

/// <summary>The car physics component; only the fields that the shipped car settings set.</summary>
public class CarDynamics : MonoBehaviour
{
    public float maxTorque;
    public float maxSteerAngle;
    public float brakeForce;
}

namespace Prime31
{
    /// <summary>Base class of the native-bridge managers.</summary>
    public class AbstractManager : MonoBehaviour
    {
    }
}

namespace MiniJSON
{
    /// <summary>JSON to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double,
    /// bool and null; the parsing is System.Text.Json's.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                using (var document = JsonDocument.Parse(json))
                    return Convert(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

namespace Billing
{
    /// <summary>Stand-in for the app store's billing service: every purchase answers unpaid.</summary>
    public static class BillingService
    {
        internal static bool paid;

        public static bool Purchase(string productId)
        {
            return paid;
        }
    }
}
