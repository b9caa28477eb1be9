/*
 * Once in Awake, shifts the object by positionChangeVector when ParkingGame.Util.IsScreenBig()
 * returns false.
 */
using UnityEngine;

public class MoveObjectOnDevice : MonoBehaviour
{
    public Vector3 positionChangeVector;

    void Awake()
    {
        CheckAndMove();
    }

    private void CheckAndMove()
    {
        if (!ParkingGame.Util.IsScreenBig())
            transform.position += positionChangeVector;
    }
}
