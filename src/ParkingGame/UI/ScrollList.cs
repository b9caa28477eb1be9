using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.UI
{
    /// <summary>
    /// A vertical list that scrolls by whole elements, spacing apart, inside BoxCol.
    /// </summary>
    public class ScrollList : MonoBehaviour
    {
        public BoxCollider BoxCol;
        public float spacing = 1f;

        private readonly List<GameObject> elements = new List<GameObject>();
        private float offset;

        public void Add(GameObject element)
        {
            element.transform.parent = transform;
            elements.Add(element);
            Layout();
        }

        public void Clear()
        {
            elements.Clear();
        }

        /// <summary>
        /// The element at the top of the view.
        /// </summary>
        public int CalculateCurrentElement()
        {
            return (int)System.Math.Round(offset / spacing);
        }

        /// <summary>
        /// Scrolls element i to the top of the view, within the list.
        /// </summary>
        public void SetCurrentElement(int i)
        {
            offset = Mathf.Clamp(i, 0, Mathf.Max(0, elements.Count - 1)) * spacing;
            Layout();
        }

        void Layout()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].transform.localPosition = new Vector3(0f, offset - i * spacing, 0f);
            }
        }
    }
}
