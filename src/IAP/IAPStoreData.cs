using System.Collections.Generic;

namespace IAP
{
    public static class IAPStoreData
    {
        /// <summary>
        /// The vehicles that are bought; the others are free.
        /// </summary>
        public static Dictionary<VehicleType, IAPItemID> vehiclesToIAPsMap = new Dictionary<VehicleType, IAPItemID>()
        {
            {VehicleType.SORcn12Bus, IAPItemID.Bus},
            {VehicleType.ScaniaTruck, IAPItemID.SpecterTruck},
            {VehicleType.KenworthW900, IAPItemID.CarTransport},
        };
    }
}
