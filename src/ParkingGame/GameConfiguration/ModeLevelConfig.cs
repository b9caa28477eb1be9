using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
    /// <summary>
    /// One level of a mode: its vehicle, its scenery and its custom parameters (description, reward,
    /// distance). A vehicle outside the enum means the mode's vehicle.
    /// </summary>
    public class ModeLevelConfig
    {
        public VehicleType VehicleType { get; set; }

        public string SceneryName { get; set; }

        public Dictionary<string, object> CustomParameters { get; set; }
    }
}
