// Stand-in for the game engine's Object (the engine is not rebuilt here; see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        string objectName;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object o)
        {
            Host.pendingDestroy.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            Host.DestroyNow(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? ((Component)o).gameObject;
            go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).Cast<Object>().FirstOrDefault();
        }

        /// <summary>The array's element type is the requested type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components on active objects are searched, so asking for GameObject gives an
            // empty array. Unity's FindObjectsOfType also returns GameObjects.
            var found = Host.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        /// <summary>Clones a GameObject (or a component's object) with its children; references inside
        /// the copied hierarchy point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, null, map);
            foreach (var c in map.Values.OfType<Component>())
            {
                foreach (var f in Fields(c.GetType()))
                {
                    var value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(c, mapped);
                    else if (value is Object[] array)
                    {
                        var arr = (Object[])array.Clone();
                        for (int i = 0; i < arr.Length; i++)
                            if (arr[i] != null && map.TryGetValue(arr[i], out mapped)) arr[i] = mapped;
                        f.SetValue(c, arr);
                    }
                }
            }
            foreach (var go in map.Values.OfType<GameObject>())
                go.AwakeAll();
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name. Unity appends "(Clone)" to it.
            var go = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                // Every field is copied, including private unserialized ones, and the clone shares
                // lists and other reference fields with the original; only Object arrays get new
                // copies at the fix-up step above. Unity copies only serialized fields and gives
                // the clone its own serialized lists.
                var clone = (Component)c.MemberwiseCopy();
                clone.gameObject = go;
                clone.awoken = clone.started = false;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children.ToArray())
                Clone(child.gameObject, go.transform, map);
            return go;
        }

        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }
}
