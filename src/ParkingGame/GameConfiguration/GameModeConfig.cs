/*
 * Holds one mode's vehicle, default scenery and levels, keyed by level name.
 */
using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
    public class GameModeConfig
    {
        public VehicleType VehicleType { get; set; }

        public string SceneryName { get; set; }

        public Dictionary<string, ModeLevelConfig> LevelsConfig { get; set; }
    }
}
