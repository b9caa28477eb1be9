// Stand-in for the game engine's other members that the scripts call (the engine is not rebuilt
// here; see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000;
    }

    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = { new Material() };

        /// <summary>World bounds; set by the host, since there are no meshes.</summary>
        public Bounds bounds { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; } = new Mesh();
    }

    /// <summary>Bodies are moved by nothing but the scripts: an explosion only sets the velocity.</summary>
    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
        public Vector3 velocity { get; set; }

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
        {
            var away = transform.position - position;
            var falloff = Mathf.Clamp(1 - away.magnitude / radius, 0, 1);
            velocity += (away.normalized + Vector3.up * upwardsModifier).normalized * (force * falloff);
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class LightmapData
    {
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.* beside the program; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            // A found file always comes back as a TextAsset, whatever T is, so the cast throws
            // InvalidCastException when T is neither TextAsset nor a base of it. Unity's
            // Resources.Load gives null when there is no asset of type T at the path.
            return files.Length == 0 ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(files[0]) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation is already done when it is returned.
            // Unity unloads unreferenced assets and finishes the operation later.
            return new AsyncOperation { isDone = true };
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go only into Host.Logs. Unity also writes them to the console and the player
        /// log.
        /// </summary>
        public static void Log(object message) { Host.Print("Log", message); }
        public static void LogWarning(object message) { Host.Print("Warning", message); }
        public static void LogError(object message) { Host.Print("Error", message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }

        /// <summary>Advances with the host's frames, so runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier { get; set; } = "com.example.parking";
        public static string unityVersion { get { return "stand-in"; } }
        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>Destroys what DontDestroyOnLoad did not keep, then lets the host build the scene.</summary>
        public static void LoadLevel(string name)
        {
            foreach (var go in Host.objects.ToArray())
                if (!go.keepOnLoad && go.transform.parent == null)
                    Host.DestroyNow(go);
            loadedLevelName = name;
            Host.BuildScene(name);
        }

        /// <summary>Builds the named scene on top of the current one at the next frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var operation = new AsyncOperation();
            Host.afterFrame.Add(() =>
            {
                Host.BuildScene(name);
                operation.isDone = true;
            });
            return operation;
        }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "Camera", "Vehicle", "GUI", "GUIInvisible" };

        public static int NameToLayer(string name)
        {
            // Layer numbers here are positions in the fixed list above, so Camera is 1. In Unity,
            // numbers come from the project's layer settings, and built-in layers fill the low
            // slots.
            return Array.IndexOf(layers, name);
        }
    }

    /// <summary>
    /// This class has no members, unlike Unity's Random, which offers Range and value.
    /// </summary>
    public static class Random
    {
    }

    /// <summary>Saved values, kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        /// <summary>
        /// Save does nothing here, and values are lost when the process ends. Unity writes the
        /// values to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool pressed;

        /// <summary>
        /// The button number is ignored, so every button reports the one pressed state. Unity tells
        /// the buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return pressed; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>A real HTTP GET.</summary>
    public class WWW
    {
        readonly Task<string> request;
        string failure;

        public WWW(string url)
        {
            request = Get(url);
        }

        async Task<string> Get(string url)
        {
            try
            {
                // A client per request, so it takes HttpClient.DefaultProxy as it is now.
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(url);
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return string.Empty;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? failure ?? string.Empty : string.Empty; } }
        public string text { get { return isDone ? request.Result : string.Empty; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
