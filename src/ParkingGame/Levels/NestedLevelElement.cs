/*
 * Base for elements saved and restored as a transform plus a parameter dictionary. Each instance
 * joins LevelElementManager's scenery list on Awake and leaves it on OnDestroy. Subclasses write
 * or read the dictionary through the saving and loaded hooks, which run around the copy in
 * ElementSerializable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class NestedLevelElement : SerializableTransform
    {
        [HideInInspector]
        public string elementPath;

        /// <summary>
        /// May be null until the setter or a subclass assigns it.
        /// </summary>
        protected Dictionary<object, object> elementParameters;

        public LevelElementSerializable ElementSerializable
        {
            get
            {
                var result = new LevelElementSerializable();

                result.TransformValue = TransformValue;
                // The hook runs before the dictionary is read, so subclass values are included;
                // the same dictionary instance is handed out, not a copy.
                ElementParametersSaving();
                result.ElementParameters = elementParameters;

                return result;
            }

            set
            {
                TransformValue = value.TransformValue;
                elementParameters = value.ElementParameters;
                // Runs after both values are stored, so subclasses can read them.
                ElementParametersLoaded();
            }
        }

        protected virtual void ElementParametersSaving()
        {
        }

        protected virtual void ElementParametersLoaded()
        {
        }

        protected virtual void Awake()
        {
            LevelElementManager.Instance.RegisterClient(this);
        }

        protected virtual void OnDestroy()
        {
            LevelElementManager.Instance.RemoveClient(this);
        }

        public virtual void ResetObjectState()
        {
        }
    }
}
