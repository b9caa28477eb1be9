/*
 * Reports the object's bounds, computed again on every read of Bounds.
 */
using UnityEngine;

public class BoundsObject : MonoBehaviour
{
    public Bounds Bounds
    {
        get { return ParkingGame.Util.CalculateObjectBounds(gameObject); }
    }
}
