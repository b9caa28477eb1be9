/*
 * Reads the JSON text of Resources/GameConfig into a GameConfig once, on the first use of
 * Instance: the mode order and, for each mode, its vehicle, scenery and levels. LoadGameModeConfig
 * then picks one mode's config into ModeConfig, which stays null until it is called. A missing
 * vehicle name parses to -1, and a missing scenery reads as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;

namespace ParkingGame.GameConfiguration
{
    /// <summary>
    /// Lazily created singleton holding the game config read from Resources/GameConfig.
    /// </summary>
    public class GameConfigDataManager
    {
        private static GameConfigDataManager instance;

        private GameConfigDataManager()
        {
            // The top level must be a JSON object holding GameModeOrder and Modes; a missing one
            // throws here.
            var data = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("GameConfig").text);
            Config = new GameConfig
            {
                GameModeOrder = ((List<object>)data["GameModeOrder"]).Select(x => Parse<GameMode>(x)).ToList(),
                ModeConfigs = ((Dictionary<string, object>)data["Modes"]).ToDictionary(x => Parse<GameMode>(x.Key), x => ReadMode((Dictionary<string, object>)x.Value))
            };
        }

        public static GameConfigDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameConfigDataManager();
                }
                return instance;
            }
        }

        public GameConfig Config { get; private set; }

        /// <summary>
        /// The config of the mode last loaded; null when the config has no such mode.
        /// </summary>
        public GameModeConfig ModeConfig { get; private set; }

        public void LoadGameModeConfig(GameMode mode)
        {
            GameModeConfig modeConfig;
            Config.ModeConfigs.TryGetValue(mode, out modeConfig);
            ModeConfig = modeConfig;
        }

        static GameModeConfig ReadMode(Dictionary<string, object> data)
        {
            return new GameModeConfig
            {
                VehicleType = Parse<VehicleType>(Read(data, "VehicleType")),
                SceneryName = (string)Read(data, "SceneryName"),
                LevelsConfig = ((Dictionary<string, object>)data["Levels"]).ToDictionary(x => x.Key, x => ReadLevel((Dictionary<string, object>)x.Value))
            };
        }

        static ModeLevelConfig ReadLevel(Dictionary<string, object> data)
        {
            return new ModeLevelConfig
            {
                VehicleType = Parse<VehicleType>(Read(data, "VehicleType")),
                SceneryName = (string)Read(data, "SceneryName"),
                CustomParameters = data.Where(x => x.Key != "VehicleType" && x.Key != "SceneryName").ToDictionary(x => x.Key, x => x.Value)
            };
        }

        static object Read(Dictionary<string, object> data, string key)
        {
            object value;
            // An absent key gives null rather than throwing.
            data.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// A missing name gives -1, a value outside the enum.
        /// </summary>
        static T Parse<T>(object name) where T : struct
        {
            T value;
            // Enum.TryParse is case-sensitive here, so "SORcn12Bus" parses but "sorcn12bus" and
            // null fall to -1.
            return Enum.TryParse((string)name, out value) ? value : (T)(object)(-1);
        }
    }
}
