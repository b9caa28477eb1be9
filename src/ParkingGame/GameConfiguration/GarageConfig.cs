/*
 * Keeps the vehicle chosen in the garage and tells subscribers when it changes, passing them the
 * new type.
 */
using System;

namespace ParkingGame.GameConfiguration
{
    public class GarageConfig
    {
        private VehicleType currentVehicleType;

        public event Action<VehicleType> CurrentGarageVehicleTypeChanged;

        /// <summary>
        /// The vehicle chosen in the garage. Setting another one raises
        /// CurrentGarageVehicleTypeChanged.
        /// </summary>
        public VehicleType CurrentVehicleType
        {
            get { return currentVehicleType; }
            set
            {
                // It starts at VehicleType's zero value, so assigning that value first raises no
                // event.
                if (currentVehicleType == value)
                {
                    return;
                }
                currentVehicleType = value;
                if (CurrentGarageVehicleTypeChanged != null)
                {
                    CurrentGarageVehicleTypeChanged(value);
                }
            }
        }
    }
}
