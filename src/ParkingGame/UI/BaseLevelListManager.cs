/*
 * Start builds the list, then subscribes, so a mode or difficulty change or a score reload runs
 * Rebuild, which destroys every button and builds them all again. Subclasses supply CreateElement,
 * which turns a cloned button into a list element, and SetActiveElement, which runs after every
 * build.
 */
using System.Collections.Generic;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

namespace ParkingGame.UI
{
    /// <summary>
    /// A list with one button per level of the current mode, each cloned from buttonTemplate and
    /// filled by CreateElement with the level's scores. Rebuilt when the mode, the difficulty or
    /// the scores change.
    /// </summary>
    public abstract class BaseLevelListManager<T> : MonoBehaviour where T : Component, ILevelButton
    {
        /// <summary>
        /// Cloned once per level and each clone activated, so the template itself may stay
        /// inactive.
        /// </summary>
        public T buttonTemplate;
        public ScrollList list;

        /// <summary>
        /// Keeps the created objects so ClearList can destroy them; ScrollList.Clear only forgets
        /// its references.
        /// </summary>
        protected List<GameObject> elements = new List<GameObject>();

        protected virtual void Start()
        {
            InitList();
            GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
            GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
            LevelScoreDataManager.Instance.ScoreReloadHandler += Rebuild;
        }

        protected virtual void OnDestroy()
        {
            GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
            GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameDifficultyChanged;
            // LevelScoreDataManager's static instance outlives this component, so Rebuild must be
            // removed here or it would run on a destroyed list.
            LevelScoreDataManager.Instance.ScoreReloadHandler -= Rebuild;
        }

        protected virtual void InitList()
        {
            CreateListElements();
            SetActiveElement();
        }

        protected virtual void CreateListElements()
        {
            var settings = GameSettings.Instance.levelSettings;
            GameModeConfig modeConfig;
            if (!GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue(settings.GameMode, out modeConfig))
            {
                // A mode without config leaves the list empty.
                return;
            }
            var levelNames = new List<string>(modeConfig.LevelsConfig.Keys);
            // Ordinal order matches LoadModeScores, so scores[i] belongs to levelNames[i];
            // "Level10" sorts before "Level2" in both.
            levelNames.Sort(System.StringComparer.Ordinal);
            var scores = LevelScoreDataManager.Instance.LoadModeScores(settings.GameMode, settings.GameDifficulty, GarageConfigDataManager.Instance.Config.CurrentVehicleType);
            for (int i = 0; i < levelNames.Count; i++)
            {
                var button = Instantiate(buttonTemplate);
                button.gameObject.SetActive(true);
                // What CreateElement returns, not necessarily the clone, is what gets tracked and
                // later destroyed.
                var element = CreateElement(levelNames[i], button, scores[i]);
                elements.Add(element);
                list.Add(element);
            }
        }

        protected abstract GameObject CreateElement(string name, T button, LevelScoreData data);

        protected virtual void ClearList()
        {
            foreach (var element in elements)
            {
                Destroy(element);
            }
            elements.Clear();
            list.Clear();
        }

        protected abstract void SetActiveElement();

        void Rebuild()
        {
            ClearList();
            InitList();
        }

        void HandleGameModeChanged(GameMode mode)
        {
            // The argument is unused; CreateListElements reads the mode from GameSettings again.
            Rebuild();
        }

        void HandleGameDifficultyChanged(GameDifficulty difficulty)
        {
            Rebuild();
        }
    }
}
