// Stand-in for the game engine's components and script base classes (the engine is not rebuilt
// here; see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal void DoAwake()
        {
            if (awoken || destroyed)
                return;
            awoken = true;
            Call("Awake", null);
        }

        /// <summary>Calls a script method by name, as the engine calls its messages.</summary>
        internal void Call(string methodName, object value)
        {
            for (var t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m == null)
                    continue;
                try
                {
                    var result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
                    if (result is IEnumerator routine && this is MonoBehaviour mb)
                        mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string methodName;
        internal MonoBehaviour owner;
        internal Func<bool> waitUntil;
        internal bool endOfFrame, done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.Start(new Coroutine { routine = routine, owner = this });
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Host.Start(new Coroutine { routine = (IEnumerator)m.Invoke(this, null), owner = this, methodName = methodName });
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Host.routines.Where(c => c.owner == this && c.methodName == methodName))
                c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.routines.Where(c => c.owner == this))
                c.done = true;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                // Setting the parent here keeps localPosition, localRotation and localScale as
                // they were, so the world pose follows the new parent. Unity's parent setter keeps
                // the world pose and recomputes the local values instead.
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                var local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                var s = parent.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }
    }
}
