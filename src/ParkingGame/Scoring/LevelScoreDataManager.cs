using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParkingGame.GameConfiguration;
using UnityEngine;

namespace ParkingGame.Scoring
{
    /// <summary>
    /// Level scores saved in PlayerPrefs, one entry "state;stars;score;time" per mode, difficulty
    /// and level under the key "score_mode_difficulty_level".
    /// </summary>
    public class LevelScoreDataManager
    {
        private static LevelScoreDataManager instance;

        public static LevelScoreDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelScoreDataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised whenever the saved scores are reloaded.
        /// </summary>
        public event Action ScoreReloadHandler;

        /// <summary>
        /// One entry per level of the mode, in level-key order. A level without saved data is
        /// Locked, except the first, which is notStarted.
        /// </summary>
        public List<LevelScoreData> LoadModeScores(GameMode mode, GameDifficulty difficulty, VehicleType vehicleType)
        {
            var scores = new List<LevelScoreData>();
            GameModeConfig modeConfig;
            if (!GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue(mode, out modeConfig))
            {
                return scores;
            }
            foreach (var levelName in modeConfig.LevelsConfig.Keys.OrderBy(x => x, StringComparer.Ordinal))
            {
                var saved = PlayerPrefs.GetString(Key(mode, difficulty, levelName), string.Empty).Split(';');
                if (saved.Length < 4)
                {
                    scores.Add(new LevelScoreData { LevelState = scores.Count == 0 ? LevelState.notStarted : LevelState.Locked });
                    continue;
                }
                scores.Add(new LevelScoreData
                {
                    LevelState = (LevelState)int.Parse(saved[0]),
                    StarCount = int.Parse(saved[1]),
                    ScoreBest = int.Parse(saved[2]),
                    TimeBest = float.Parse(saved[3], CultureInfo.InvariantCulture)
                });
            }
            return scores;
        }

        /// <summary>
        /// Turns every Locked level of every mode and difficulty into notStarted, saves, and
        /// reloads.
        /// </summary>
        public void UnlockAllLevels()
        {
            foreach (var mode in GameConfigDataManager.Instance.Config.ModeConfigs)
            {
                foreach (GameDifficulty difficulty in Enum.GetValues(typeof(GameDifficulty)))
                {
                    var scores = LoadModeScores(mode.Key, difficulty, (VehicleType)(-1));
                    var levelNames = mode.Value.LevelsConfig.Keys.OrderBy(x => x, StringComparer.Ordinal).ToArray();
                    for (int i = 0; i < levelNames.Length; i++)
                    {
                        if (scores[i].LevelState == LevelState.Locked)
                        {
                            PlayerPrefs.SetString(Key(mode.Key, difficulty, levelNames[i]), string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3}", (int)LevelState.notStarted, 0, 0, 0f));
                        }
                    }
                }
            }
            PlayerPrefs.Save();
            if (ScoreReloadHandler != null)
            {
                ScoreReloadHandler();
            }
        }

        static string Key(GameMode mode, GameDifficulty difficulty, string levelName)
        {
            return "score_" + mode + "_" + difficulty + "_" + levelName;
        }
    }
}
