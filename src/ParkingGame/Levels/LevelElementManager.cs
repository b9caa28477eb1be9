/*
 * Keeps one shared registry of level elements and scenery elements, which the elements join and
 * leave themselves, and offers bulk removal plus layout checks over them. Clearing elements and
 * finding duplicates search the whole loaded scene for LevelElement objects. The overlap check and
 * scenery clearing use the registered lists instead. Both pair checks test each unordered pair
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class LevelElementManager
    {
        /// <summary>
        /// Registered level elements, kept free of duplicates; GetIntersections reads it, and
        /// ClearElements empties it after destroying what the scene search finds.
        /// </summary>
        private List<LevelElement> elements;

        private List<NestedLevelElement> sceneryElements;

        private static LevelElementManager instance;


        private LevelElementManager()
        {
            elements = new List<LevelElement>();
            sceneryElements = new List<NestedLevelElement>();
        }

        /// <summary>
        /// Created on first access; as a plain static object it is not tied to any scene, so its
        /// lists carry over between scene loads.
        /// </summary>
        public static LevelElementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelElementManager();
                }
                return instance;
            }
        }

        public List<LevelElement> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// Registering an element already in the list leaves a single entry.
        /// </summary>
        public void RegisterClient(LevelElement element)
        {
            if (!elements.Contains(element))
            {
                elements.Add(element);
            }
        }

        public void RemoveClient(LevelElement element)
        {
            elements.Remove(element);
        }

        public void RegisterClient(NestedLevelElement element)
        {
            if (!sceneryElements.Contains(element))
            {
                sceneryElements.Add(element);
            }
        }

        public void RemoveClient(NestedLevelElement element)
        {
            sceneryElements.Remove(element);
        }

        public void ClearScenery()
        {
            // Destroy is deferred to the end of the frame, so the list is not changed during this
            // loop; each entry leaves when that element's OnDestroy calls RemoveClient.
            foreach (NestedLevelElement element in sceneryElements)
            {
                UnityEngine.Object.Destroy(element.gameObject);
            }
        }

        public LevelElement[] GetAllElements()
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(LevelElement)) as LevelElement[];
        }

        public void ClearElements()
        {
            DestroyElements(elements);
        }


        /// <summary>
        /// The list argument is only emptied; destruction targets every LevelElement the scene
        /// search returns, immediately, so they are gone before this method returns.
        /// </summary>
        private void DestroyElements(List<LevelElement> elements)
        {
            var allElements = GetAllElements();
            foreach (var item in allElements)
            {
                // Unity's null comparison also skips objects that are already destroyed.
                if (item != null)
                {
                    UnityEngine.Object.DestroyImmediate(item.gameObject);
                }
            }
            elements.Clear();
        

        }

        public List<GameObject[]> GetIntersections()
        {
            // Bounds are computed once per element, then each unordered pair is tested once; with
            // 3 elements that is 3 tests.
            var bounds = new Bounds[elements.Count];
            for (int i = 0; i < elements.Count; i++)
            {
                bounds[i] = Util.CalculateObjectBounds(elements[i].gameObject);
            }

            var intersections = new List<GameObject[]>();

            for (int i = 0; i < bounds.Length; i++)
            {
                var currentBounds = bounds[i];
                for (int j = i + 1; j < bounds.Length; j++)
                {
                    if (currentBounds.Intersects(bounds[j]))
                    {
                        intersections.Add(new GameObject[] { elements[i].gameObject, elements[j].gameObject });
                    }
                }
            }
            return intersections;
        }

        public Tuple<LevelElement, LevelElement>[] GetDuplicates()
        {
            var result = new List<Tuple<LevelElement, LevelElement>>();

            var allElements = GetAllElements();

            for (int i = 0; i < allElements.Length; i++)
            {
                for (int j = i + 1; j < allElements.Length; j++)
                {
                    // Positions closer than 0.01 units count as duplicates: elements at x 0 and x
                    // 0.005 are paired. An element near several others appears in several pairs.
                    if ((allElements[i].TransformValue.Position - allElements[j].TransformValue.Position).magnitude < 0.01f)
                    {
                        result.Add(new Tuple<LevelElement, LevelElement>(allElements[i], allElements[j]));
                    }
                }
            }

            return result.ToArray();
        }
    
    }
}
