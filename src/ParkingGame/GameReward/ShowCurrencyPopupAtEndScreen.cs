using System;

namespace ParkingGame.GameReward
{
    public class ShowCurrencyPopupAtEndScreen
    {
        /// <summary>
        /// The garage's vehicle order.
        /// </summary>
        public static readonly VehicleType[] VehicleTypesOrder = (VehicleType[])Enum.GetValues(typeof(VehicleType));
    }
}
