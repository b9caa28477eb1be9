/*
 * Shows how many levels of one vehicle type the player has passed in the current game mode and
 * difficulty, as "passed/total", or shows a locked state when that vehicle's store item is not
 * owned. Start resolves the vehicle type from a GarageVehicleTypeID on this object or a parent and
 * looks up its store item. It then refreshes once and subscribes to mode, difficulty, purchase and
 * score-reload events, each of which refreshes again; OnDestroy removes the same four handlers. On
 * a score reload, a not-yet-owned item is first unlocked through ForceUnlockFakeIAP if a level for
 * this vehicle in the first configured mode has been started.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.GameConfiguration;
using Settings;

public class MissionCountForSpecifiedVehicle : MonoBehaviour
{

    public GameObject stateUnlocked;
    public GameObject stateLocked;
    public exSpriteFont spriteText;
    /// <summary>
    /// -1 marks "not set yet": Start only searches for a GarageVehicleTypeID while the value is
    /// still -1, so a type given earlier through SetGarageVehicle is kept.
    /// </summary>
    private VehicleType vehicleType = (VehicleType)(-1);
    /// <summary>
    /// Stays -1 until Start's lookup; Refresh only runs the purchase check when this value is a
    /// member that Enum.IsDefined accepts.
    /// </summary>
    private IAP.IAPItemID iap = (IAP.IAPItemID)(-1);
    
    private int passedLevels;
    private int totalLevels;

    void Awake()
    {
        
    }

	// Use this for initialization
	void Start () {
        if (vehicleType == (VehicleType)(-1) && GetComponent<GarageVehicleTypeID>())
        {
            vehicleType = GetComponent<GarageVehicleTypeID>().vehicleType;
        }
        // GetComponentInParent also searches this object, so this second pass mainly reaches
        // ancestors when the object has no GarageVehicleTypeID of its own.
        if (vehicleType == (VehicleType)(-1) && transform.GetComponentInParent<GarageVehicleTypeID>())
        {
            vehicleType = GetComponentInParent<GarageVehicleTypeID>().vehicleType;
        }
        // On a miss, TryGetValue writes default(IAPItemID), the enum's zero value, over the -1.
        IAP.IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out iap);

        // The first Refresh runs before the event subscriptions, so the display is correct before
        // any event fires.
        Refresh();
        GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged; 
        GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
        ParkingGame.Scoring.LevelScoreDataManager.Instance.ScoreReloadHandler += HandleScoreReload;
	}

    /// <summary>
    /// Only the vehicle type changes here; iap keeps the item that Start looked up, so the lock
    /// check still uses that item.
    /// </summary>
    public void SetGarageVehicle(VehicleType vt)
    {
        vehicleType = vt;
        Refresh();
    }

    /// <summary>
    /// Locked when iap is a defined item and neither it nor its dependencies are purchased;
    /// counting is then skipped. Otherwise the text shows, for example, "2/4".
    /// </summary>
    void Refresh()
    {
        if (System.Enum.IsDefined(typeof(IAP.IAPItemID), iap))
        {
            if (!IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iap))
            {
                stateUnlocked.SetActive(false);
                stateLocked.SetActive(true);
                return;
            }
        }
        Calculate();
        spriteText.text = passedLevels + "/" + totalLevels;
        spriteText.Commit();
        stateLocked.SetActive(false);
        stateUnlocked.SetActive(true);
    }

    /// <summary>
    /// Counts this vehicle's levels in the current mode and how many of them are passed, meaning
    /// started and with at least one star. For example, with 10 levels, 4 for this vehicle and 2 of
    /// those with stars, the result is 2 of 4.
    /// </summary>
    void Calculate()
    {
        totalLevels = 0;
        passedLevels = 0;
        var scores = ParkingGame.Scoring.LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, vehicleType).ToArray();
        var levels = GameConfigDataManager.Instance.Config.ModeConfigs[GameSettings.Instance.levelSettings.GameMode].LevelsConfig.ToArray();
        // The sort lines levels up with scores by index, because scores[i] is read for levels[i].
        // Keys compare as strings, so a key ending "09" sorts before one ending "10".
        System.Array.Sort(levels, (x,y)=>x.Key.CompareTo(y.Key));
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i].Value.VehicleType == vehicleType)
            {
                totalLevels++;
                if (scores[i].LevelState != ParkingGame.Scoring.LevelState.notStarted && scores[i].StarCount>0)
                    passedLevels++;
            }
        }
    }
    /// <summary>
    /// Scans levels in the first mode of GameModeOrder, but loads scores for the current mode and
    /// difficulty. A parse failure, a missing mode or an out-of-range index is logged and
    /// swallowed, and Refresh runs in every case.
    /// </summary>
    void HandleScoreReload()
    {
        IAP.IAPItemID vehicleIap;
        bool hasIap = IAP.IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out vehicleIap);
        if (hasIap && !IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(vehicleIap))
        {
            try
            {
                var modeConfigs = GameConfigDataManager.Instance.Config.ModeConfigs[GameConfigDataManager.Instance.Config.GameModeOrder[0]];
                foreach (KeyValuePair<string, ModeLevelConfig> levelConfig in modeConfigs.LevelsConfig)
                {
                    if (levelConfig.Value.VehicleType == vehicleType)
                    {
                        var scores = ParkingGame.Scoring.LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, vehicleType);
                        // The level number comes from the key's last two characters, e.g. a key
                        // ending in "07" gives 7. A key shorter than two characters is parsed
                        // whole. Level 1's scores are the first entry.
                        var level = int.Parse(levelConfig.Key.Substring(Mathf.Max(0, levelConfig.Key.Length - 2)));
                        // The parsed level number is 1-based, so level 7 reads scores[6]; the
                        // first started level found unlocks the item and ends the scan.
                        if (scores[level - 1].LevelState != ParkingGame.Scoring.LevelState.notStarted)
                        {
                            Debug.LogError("================================ RESTORED IAP:" + vehicleIap + ":");
                            IAP.StoreManager.Instance.ForceUnlockFakeIAP(vehicleIap);
                            break;
                        }
                    }
                }                
            }
            catch (System.Exception)
            {
                Debug.LogError("levelState not defined");
            }
        }
        // Runs after any unlock, so a restored item shows as unlocked straight away.
        Refresh();
    }
    
    private void HandleGameDifficultyChanged(GameDifficulty obj)
    {
        Refresh();
    }

    private void HandleGameModeChanged(GameMode obj)
    {
        Refresh();
    }

    private void HandleInAppPurchuaseSuccess(string obj)
    {
        Refresh();
    }

    void OnDestroy()
    {
        ParkingGame.Scoring.LevelScoreDataManager.Instance.ScoreReloadHandler -= HandleScoreReload;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;
        GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameDifficultyChanged;
        GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged; 
    }
}
