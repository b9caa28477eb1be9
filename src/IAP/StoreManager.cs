using System;
using Billing;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// Owned store items, saved in PlayerPrefs, and purchases through the billing service.
    /// </summary>
    public class StoreManager
    {
        private static StoreManager instance;

        public static StoreManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StoreManager();
                }
                return instance;
            }
        }

        public event Action<string> InAppPurchuaseSuccess;
        public event Action<string> InAppPurchuaseFail;

        /// <summary>
        /// The item is owned, or AllVehicles, which holds every vehicle, is.
        /// </summary>
        public bool ItemOrDependenciesPurchaseCheck(IAPItemID item)
        {
            return IsOwned(item) || IsOwned(IAPItemID.AllVehicles);
        }

        /// <summary>
        /// Marks the item owned on this device, without the billing service.
        /// </summary>
        public void ForceUnlockFakeIAP(IAPItemID item)
        {
            PlayerPrefs.SetInt("iap_" + item, 1);
        }

        /// <summary>
        /// Asks the billing service; a paid item becomes owned.
        /// </summary>
        public bool Purchase(IAPItemID item)
        {
            if (BillingService.Purchase(item.ToString()))
            {
                ForceUnlockFakeIAP(item);
                if (InAppPurchuaseSuccess != null)
                {
                    InAppPurchuaseSuccess(item.ToString());
                }
                return true;
            }
            if (InAppPurchuaseFail != null)
            {
                InAppPurchuaseFail(item.ToString());
            }
            return false;
        }

        static bool IsOwned(IAPItemID item)
        {
            return PlayerPrefs.GetInt("iap_" + item, 0) == 1;
        }
    }
}
