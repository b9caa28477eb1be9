using System;
using IAP;
using ParkingGame.GameConfiguration;

namespace ParkingGame.Garage
{
    /// <summary>
    /// The store menu for one vehicle.
    /// </summary>
    public static class CurrencyMenus
    {
        public static event Action SpecificGarageVehicleBought;
        public static event Action NothingBought;

        public static VehicleType ShownVehicle { get; private set; }

        /// <summary>
        /// Shows the store for the vehicle, which becomes the garage's current vehicle.
        /// </summary>
        public static void OpenCommon(VehicleType vehicleType)
        {
            ShownVehicle = vehicleType;
            GarageConfigDataManager.Instance.Config.CurrentVehicleType = vehicleType;
            MenuManager.Instance.OpenMenu("CurrencyMenu");
        }

        /// <summary>
        /// Tries to buy the shown vehicle, then closes the store.
        /// </summary>
        public static void BuyShownVehicle()
        {
            IAPItemID item;
            bool bought = IAPStoreData.vehiclesToIAPsMap.TryGetValue(ShownVehicle, out item) && StoreManager.Instance.Purchase(item);
            MenuManager.Instance.CloseMenu("CurrencyMenu");
            var handler = bought ? SpecificGarageVehicleBought : NothingBought;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
