using UnityEngine;

namespace ParkingGame
{
    public static class Util
    {
        /// <summary>
        /// Tablet-sized screens: 1920 pixels or more on the long side.
        /// </summary>
        public static bool IsScreenBig()
        {
            return Mathf.Max(Screen.width, Screen.height) >= 1920;
        }

        /// <summary>
        /// The bounds of all renderers of the object and its children.
        /// </summary>
        public static Bounds CalculateObjectBounds(GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            var bounds = renderers.Length == 0 ? new Bounds(gameObject.transform.position, Vector3.zero) : renderers[0].bounds;
            foreach (var renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }
            return bounds;
        }

        public static void MoveToLayer(Transform root, int layer)
        {
            root.gameObject.layer = layer;
            for (int i = 0; i < root.childCount; i++)
            {
                MoveToLayer(root.GetChild(i), layer);
            }
        }

        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}
