/*
 * Holds the game's level choices in one lazily created GameSettings: the settings being edited,
 * and a copy of them from level start that ResetLevelSettingsToLoaded copies back. LevelSettings
 * stores mode, difficulty, level, scenery and vehicle, and raises an event from each setter. Its
 * scenery and vehicle getters prefer values from the current game mode config over the stored
 * ones. Setting GameMode reloads that config, so it decides what those getters return.
 */
using System;
using ParkingGame.Gameplay;
using UnityEngine;
using ParkingGame.GameConfiguration;

namespace Settings
{
    [Serializable]
    public class GameSettings
    {
        public LevelSettings levelSettings;
        
        /// <summary>
        /// level settings on level start
        /// </summary>
        public LevelSettings loadedLevelSettings;

        /// <summary>
        /// Private, so outside code reaches the shared object through Instance. Each LevelSettings
        /// built here loads the config for its mode.
        /// </summary>
        private GameSettings()
        {
            levelSettings = new LevelSettings();
            loadedLevelSettings = new LevelSettings();
        }

        public int CurrentHint { get; set; }
        public DateTime LastActive { get; set; }

        /// <summary>
        /// Goes through the setters, so each change event fires. GameMode is set first, which loads
        /// its config before the level and vehicle are applied. The vehicle read here is what the
        /// loaded settings' getter resolves, which can be a config value rather than the stored
        /// field. GameplayType and SceneryName are not copied.
        /// </summary>
        public void ResetLevelSettingsToLoaded()
        {
            levelSettings.GameMode = loadedLevelSettings.GameMode;
            levelSettings.GameDifficulty = loadedLevelSettings.GameDifficulty;
            levelSettings.LevelName = loadedLevelSettings.LevelName;
            levelSettings.VehicleType = loadedLevelSettings.VehicleType;
        }

        static GameSettings instance; 

        public static GameSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameSettings();
                }
                return instance;
            }
        }
    }
    
    [Serializable]
    public class LevelSettings
    {
        public LevelSettings()
        {
            gameDifficulty = GameDifficulty.Normal;
            
            // Fields still hold their zero defaults here. When zero names no member, the first
            // value from Enum.GetValues is used instead.
            if (!Enum.IsDefined(typeof(VehicleType), vehicleType))
            {
                vehicleType = GetFirstDefinedEnum<VehicleType>();
            }
            if (!Enum.IsDefined(typeof(GameMode), gameMode))
            {
                gameMode = GetFirstDefinedEnum<GameMode>();
            }

            // Loads the config for this instance's mode, so the resolving getters have one to
            // read.
            GameConfigDataManager.Instance.LoadGameModeConfig(gameMode);
        }

        /// <summary>
        /// Copies raw fields, not getter results, and loads no config. gameplayType stays at its
        /// default.
        /// </summary>
        public LevelSettings(LevelSettings levelSettings)
        {
            levelName = levelSettings.levelName;
            sceneryName = levelSettings.sceneryName;
            vehicleType = levelSettings.vehicleType;
            gameMode = levelSettings.gameMode;
            gameDifficulty = levelSettings.gameDifficulty;
        }

        private GameplayType gameplayType;
        /// <summary>
        /// This initializer runs before both constructors; the copy constructor then overwrites it.
        /// </summary>
        private string levelName = "level01";
        private string sceneryName = string.Empty;
        private GameMode gameMode;
        private GameDifficulty gameDifficulty;
        private VehicleType vehicleType;

        public GameplayType GameplayType
        {
            get { return gameplayType; }
            set
            {
                gameplayType = value;
                OnGameplayTypeChanged(gameplayType);
            }
        }
        
        public string LevelName
        {
            get { return levelName; }
            set
            {
                levelName = value;
                OnSettingChanged();
            }
        }
        public string SceneryName
        {
            get { return GetSceneryName(); }
            set
            {
                sceneryName = value;
                OnSettingChanged();
            }
        }
        public GameMode GameMode
        {
            get { return gameMode; }
            set
            {
                gameMode = value;
                // The config is loaded before GameModeChanged fires, so handlers already see the
                // new mode's scenery and vehicle through the getters.
                GameConfigDataManager.Instance.LoadGameModeConfig(gameMode);
                OnGameModeChanged(value);
                OnSettingChanged();
            }
        }

        public VehicleType VehicleType
        {
            get { return GetVehicleType(); }
            set
            {
                vehicleType = value;
                OnVehicleTypeChanged(value);
                OnSettingChanged();
            }
        }
        
        public GameDifficulty GameDifficulty
        {
            get { return gameDifficulty; }
            set
            {
                gameDifficulty = value;
                OnGameDifficultyChanged(value);
                OnSettingChanged();
            }
        }

        /// <summary>
        /// Checks sources in this order: the current level's entry in the mode config, then the
        /// mode's own scenery, then the stored field. Empty strings fall through to the next
        /// source, and with no mode config loaded the stored field is returned.
        /// </summary>
        private string GetSceneryName()
        {
            GameModeConfig gameModeConfig = GameConfigDataManager.Instance.ModeConfig;
            
            if(gameModeConfig != null)
            {
                ModeLevelConfig levelModeConfig;
                
                if(gameModeConfig.LevelsConfig != null && gameModeConfig.LevelsConfig.TryGetValue(LevelName ,out levelModeConfig) && !string.IsNullOrEmpty(levelModeConfig.SceneryName))
                {
                    return levelModeConfig.SceneryName;
                }
                
                if(!string.IsNullOrEmpty(gameModeConfig.SceneryName))
                {
                    return gameModeConfig.SceneryName;
                }
            }
            
            return sceneryName;
        }

        private VehicleType GetVehicleType()
        {
            GameModeConfig gameModeConfig = GameConfigDataManager.Instance.ModeConfig;

            if (gameModeConfig != null)
            {
                ModeLevelConfig levelModeConfig;

                // Uses the same order as GetSceneryName, skipping config values with no named
                // member. So a vehicle set through the setter is returned only when the config
                // gives none.
                if (gameModeConfig.LevelsConfig != null && gameModeConfig.LevelsConfig.TryGetValue(LevelName, out levelModeConfig) && Enum.IsDefined(typeof(VehicleType), levelModeConfig.VehicleType))
                {
                    return levelModeConfig.VehicleType;
                }

                if (Enum.IsDefined(typeof(VehicleType), gameModeConfig.VehicleType))
                {
                    return gameModeConfig.VehicleType;
                }
            }

            return vehicleType;
        }

        /// <summary>
        /// Throws for a non-enum T. An enum with no members gives default(T).
        /// </summary>
        private T GetFirstDefinedEnum<T>() where T:struct
        {
            if (!typeof (T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            Array values = Enum.GetValues(typeof (T));

            if (values.Length > 0)
            {
                return (T) values.GetValue(0);
            }

            return new T();
        }

        public bool IsModeSandbox()
        {
            // Compares underlying values, so any mode declared at or above Sandbox counts. If
            // Sandbox were 3, modes 3 and 4 give true and 2 gives false. With no member named
            // Sandbox, the result is false.
            return Enum.IsDefined(typeof (GameMode), "Sandbox") && GameMode >= (GameMode) Enum.Parse(typeof(GameMode), "Sandbox");
        }
        
        public event Action<GameplayType> GameplayTypeChanged;

        private void OnGameplayTypeChanged(GameplayType gameType)
        {
            if (GameplayTypeChanged != null)
                GameplayTypeChanged(gameType);
        }

        public event Action<GameMode> GameModeChanged;

        private void OnGameModeChanged(GameMode gameMode)
        {
            if (GameModeChanged != null)
                GameModeChanged(gameMode);
        }

        public event Action<VehicleType> VehicleTypeChanged;

        private void OnVehicleTypeChanged(VehicleType vehicleType)
        {
            if (VehicleTypeChanged != null)
                VehicleTypeChanged(vehicleType);
        }

        public event Action<GameDifficulty> GameDifficultyChanged;

        private void OnGameDifficultyChanged(GameDifficulty gameDifficulty)
        {
            if (GameDifficultyChanged != null)
                GameDifficultyChanged(gameDifficulty);
        }

        private void OnSettingChanged()
        {
        }
    }
}
