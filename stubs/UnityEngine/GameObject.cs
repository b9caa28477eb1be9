// Stand-in for the game engine's GameObject (the engine is not rebuilt here; see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
            foreach (var type in types)
                AddComponent(type);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activating runs Awake of components that have not awoken yet.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                AwakeAll();
        }

        internal void AwakeAll()
        {
            if (!activeInHierarchy)
                return;
            foreach (var c in components.ToArray())
                c.DoAwake();
            foreach (var child in transform.children.ToArray())
                child.gameObject.AwakeAll();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                c.DoAwake();
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children and destroyed components are included. Unity's
            // GetComponentsInChildren<T>() leaves out inactive objects unless told to include
            // them.
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>Calls the named method on every script of this object, with the argument when the
        /// method takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Only MonoBehaviours are called, and a missing method is skipped silently. Unity logs
            // an error by default when nothing receives the message.
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                c.Call(methodName, value);
        }
    }
}
