/*
 * Trigger volume that adds another scene to the running one asynchronously when something on the
 * Vehicle layer enters, showing an activity indicator meanwhile. Before loading it drops the
 * lightmaps, unloads unused assets and destroys the registered scenery elements. The last loaded
 * scene name and the pending operation are static, so all triggers share them and only one load
 * runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using ParkingGame.UI;
using UnityEngine;
using Settings;

namespace ParkingGame.Levels
{
    public class LoadLevelAdditiveTrigger : MonoBehaviour
    {
        /// <summary>
        /// Null until the first additive load finishes; until then the current scenery's scene name
        /// is used for the comparison.
        /// </summary>
        public static string lastLoadedLevel = null;

        public string levelToLoad;

        int vehicleLayer;

        /// <summary>
        /// Static, so a load started by any trigger holds back the others until it is done.
        /// </summary>
        private static AsyncOperation loadingOperation = null;

        private IEnumerator loadingCoroutine = null;

        void Awake()
        {
            vehicleLayer = LayerMask.NameToLayer("Vehicle");
        }

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
                // Loads only if the target differs from what is showing and no load is pending.
                // What is showing is the last additive scene or, before any, "game_" plus the
                // current scenery name: SceneryName "city" makes a trigger for "game_city" do
                // nothing.
                if (((!string.IsNullOrEmpty(lastLoadedLevel) && levelToLoad != lastLoadedLevel) ||
                    (string.IsNullOrEmpty(lastLoadedLevel) && ("game_" + GameSettings.Instance.levelSettings.SceneryName) != levelToLoad))
                    && (loadingOperation == null || loadingOperation.isDone))
                {
                    loadingCoroutine = LoadLevelAdditiveAsync();
                    StartCoroutine(loadingCoroutine);
                }
            }
        }

        private IEnumerator LoadLevelAdditiveAsync()
        {
            LoadingIndicator.ShowActivityView();

            LightmapSettings.lightmaps = new LightmapData[0];
            Resources.UnloadUnusedAssets();
            LevelElementManager.Instance.ClearScenery();
            loadingOperation = Application.LoadLevelAdditiveAsync(levelToLoad);
            yield return loadingOperation;
            // Reset only after the load completes, which lets the other triggers start loads
            // again.
            loadingOperation = null;
            lastLoadedLevel = levelToLoad;
            LoadingIndicator.HideActivityView();
            yield break;
        }
    }
}
