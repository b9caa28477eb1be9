namespace ParkingGame.Waypoints
{
    public interface IParkingPoint
    {
        bool IsInFinishZone { get; }

        /// <summary>
        /// 0..1, from how close the vehicle stands to the spot.
        /// </summary>
        float ParkingPrecision { get; }

        float RequiredPrecision { get; }
    }
}
