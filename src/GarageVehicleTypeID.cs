/*
 * Tags an object with one vehicle type, set by whoever builds it.
 */
using UnityEngine;

public class GarageVehicleTypeID : MonoBehaviour
{
    public VehicleType vehicleType;
}
