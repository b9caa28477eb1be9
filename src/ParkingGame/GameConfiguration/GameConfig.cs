/*
 * Holds the parsed config of each mode and answers scenery and custom-parameter lookups for one
 * level of a mode. Both lookups go through TryGetLevel, which fails when either the mode or the
 * level name is missing; the out value is then null.
 */
using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
    public class GameConfig
    {
        public Dictionary<GameMode, GameModeConfig> ModeConfigs { get; set; }

        public List<GameMode> GameModeOrder { get; set; }

        /// <summary>
        /// The level's scenery, else the mode's. False when the mode or level is unknown.
        /// </summary>
        public bool TryGetSceneryName(GameMode mode, string levelName, out string sceneryName)
        {
            sceneryName = null;
            ModeLevelConfig level;
            if (!TryGetLevel(mode, levelName, out level))
            {
                return false;
            }
            // A null or empty level scenery falls back to the mode's; e.g. a level with "" gets
            // the mode's SceneryName.
            sceneryName = string.IsNullOrEmpty(level.SceneryName) ? ModeConfigs[mode].SceneryName : level.SceneryName;
            return true;
        }

        /// <summary>
        /// A whole number comes back boxed as int, a fraction as float, text as string.
        /// </summary>
        public bool TryGetCustomParameter(GameMode mode, string levelName, string key, out object parameter)
        {
            parameter = null;
            ModeLevelConfig level;
            // A level read without custom parameters, or without this key, fails the same way as
            // an unknown level.
            if (!TryGetLevel(mode, levelName, out level) || level.CustomParameters == null || !level.CustomParameters.TryGetValue(key, out parameter))
            {
                return false;
            }
            // MiniJSON gives whole numbers as long and fractions as double, so e.g. 3 comes back
            // as int 3 and 2.5 as float 2.5f; text passes through unchanged.
            if (parameter is long)
            {
                parameter = (int)(long)parameter;
            }
            else if (parameter is double)
            {
                parameter = (float)(double)parameter;
            }
            return true;
        }

        bool TryGetLevel(GameMode mode, string levelName, out ModeLevelConfig level)
        {
            level = null;
            GameModeConfig modeConfig;
            return ModeConfigs.TryGetValue(mode, out modeConfig) && modeConfig.LevelsConfig.TryGetValue(levelName, out level);
        }
    }
}
