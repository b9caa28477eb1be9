namespace IAP
{
    /// <summary>
    /// Store items. They start at 1, so the default value names no item.
    /// </summary>
    public enum IAPItemID
    {
        AllVehicles = 1,
        Bus,
        SpecterTruck,
        CarTransport
    }
}
