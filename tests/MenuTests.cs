/*
 * Tests for the mission list, its buttons and the store prompts they open, level loading, the
 * vehicle mission counter, the garage and level-name labels, and the level settings. Each test
 * saves scores into PlayerPrefs with Save, builds the components by hand on the Scene base, and
 * calls Host.Step so they initialise. It then reads which labels and state children are active.
 * The static billing flag reached through Paid decides whether a Purchase or BuyShownVehicle
 * succeeds, so tests set it right before buying. Level and Garage return the shared settings
 * singletons, and writing to them fires the events the built components react to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IAP;
using ParkingGame.Garage;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Traffic_v2;
using ParkingGame.UI;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>The level list, its buttons and store, level loading, the garage views and the level settings.</summary>
public class MenuTests : Scene
{
    /// <summary>
    /// Private static flag read on purchase: true lets the next purchase succeed, false makes it
    /// fail, as the unlock tests show.
    /// </summary>
    static readonly FieldInfo Paid = typeof(Billing.BillingService).GetField("paid", BindingFlags.NonPublic | BindingFlags.Static);

    static Settings.LevelSettings Level
    {
        get { return GameSettings.Instance.levelSettings; }
    }

    static GarageConfig Garage
    {
        get { return GarageConfigDataManager.Instance.Config; }
    }

    public MenuTests()
    {
        // xUnit builds a new instance for each test, but the field is static, so each test starts
        // unpaid here instead of inheriting the last test's value.
        Paid.SetValue(null, false);
    }

    /// <summary>
    /// The key is score_Parking_{difficulty}_{level}; for example Save("level01",
    /// "2;2;12500;83.456") makes the list show a started level with score 12,500 and time 1:23.46,
    /// and "1;0;0;0" gives a not-started level.
    /// </summary>
    static void Save(string level, string data, string difficulty = "Normal")
    {
        PlayerPrefs.SetString("score_Parking_" + difficulty + "_" + level, data);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A mission list with a button template as the menu scene holds them; built on the next Host.Step.</summary>
    static MissionListManager MissionList()
    {
        // The template stays inactive so that Buttons, which relies on FindObjectsOfType skipping
        // inactive objects, counts only the copies the manager makes.
        var template = new GameObject("template");
        template.SetActive(false);
        var button = template.AddComponent<MissionButton>();
        button.stars = new[] { Child(template, "star1"), Child(template, "star2"), Child(template, "star3") };
        // Order is locked, notStarted, started; the first test reads the index of the active child
        // as the button's state.
        button.stateParent = new[] { Child(template, "locked"), Child(template, "notStarted"), Child(template, "started") };
        button.tick = Child(template, "tick");
        button.levelNumber = Child(template, "number").AddComponent<Label>();
        button.levelScore = Child(template, "score").AddComponent<Label>();
        button.levelTime = Child(template, "time").AddComponent<Label>();
        button.description = Child(template, "description").AddComponent<Label>();
        button.reward = Child(template, "reward").AddComponent<Label>();
        button.distance = Child(template, "distance").AddComponent<Label>();
        var manager = Add<MissionListManager>();
        manager.buttonTemplate = button;
        manager.list = manager.gameObject.AddComponent<ScrollList>();
        return manager;
    }

    static MissionButton[] Buttons()
    {
        // Tests index the result in level order, so buttons[0] is level01.
        return (MissionButton[])Object.FindObjectsOfType(typeof(MissionButton));
    }

    static string Shown(Label label)
    {
        // Null marks a hidden label, so an assert can tell a hidden field from one with empty
        // text.
        return label.gameObject.activeSelf ? label.Text : null;
    }

    static MissionCountForSpecifiedVehicle Counter(VehicleType vehicle)
    {
        var go = new GameObject("count");
        go.AddComponent<GarageVehicleTypeID>().vehicleType = vehicle;
        var count = go.AddComponent<MissionCountForSpecifiedVehicle>();
        count.stateLocked = Child(go, "locked");
        count.stateUnlocked = Child(go, "unlocked");
        count.spriteText = count.stateUnlocked.AddComponent<exSpriteFont>();
        return count;
    }

    static string Shown(MissionCountForSpecifiedVehicle count)
    {
        // Gives the shown count, "locked" when only the locked state is active, or null when
        // neither is.
        return count.stateUnlocked.activeSelf ? count.spriteText.shownText : count.stateLocked.activeSelf ? "locked" : null;
    }

    /// <summary>The game scene with traffic (cap 20 set in the scene) and the level name, running the level.</summary>
    static Label LevelNameScene(string level)
    {
        // The name is set before the scene is built so that SetLevelName and the traffic cap read
        // it when the scene starts.
        Level.LevelName = level;
        GameScene();
        // The cap of 20 is what the level overrides: level07 ends up at 12 and level15 at 6.
        Add<TrafficManager>().maxActiveCars = 20;
        var label = Add<Label>();
        label.gameObject.AddComponent<SetLevelName>();
        StartScene();
        return label;
    }

    [Fact]
    public void MissionListShowsEachLevelAndIsRebuiltOnChanges()
    {
        // Level01 and level02 are both started; with Car2 current, levels 4 and 5 stay locked.
        Save("level01", "2;2;12500;83.456");
        Save("level02", "2;3;900;40");
        Garage.CurrentVehicleType = VehicleType.Car2;
        var manager = MissionList();
        Host.Step();
        var buttons = Buttons();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, buttons.Select(b => b.levelNumber.Text));
        // Index of the active state child: 2 is started, 0 is locked.
        Assert.Equal(new[] { 2, 2, 0, 0, 0 }, buttons.Select(b => System.Array.FindIndex(b.stateParent, s => s.activeSelf)));
        Assert.Equal(new[] { false, true, false }, buttons[0].stars.Select(s => s.activeSelf));
        // 83.456 seconds formats as 1:23.46, and two stars cut the 1,000 reward to 500.
        Assert.Equal(new[] { "12,500", "1:23.46", "Park beside the kerb", "500", "12.50" }, new[] { buttons[0].levelScore, buttons[0].levelTime, buttons[0].description, buttons[0].reward, buttons[0].distance }.Select(Shown));
        // Level02 has three stars, so its reward label is hidden (null) and the tick takes its
        // place.
        Assert.Equal(new[] { "900", "0:40.00", "N/A", null, "18.25" }, new[] { buttons[1].levelScore, buttons[1].levelTime, buttons[1].description, buttons[1].reward, buttons[1].distance }.Select(Shown));
        // A locked level hides score and time but still shows its full reward.
        Assert.Equal(new string[] { null, null, "2,000" }, new[] { buttons[2].levelScore, buttons[2].levelTime, buttons[2].reward }.Select(Shown));
        Assert.DoesNotContain(buttons[2].stars, s => s.activeSelf);
        Assert.Equal(2, manager.list.CalculateCurrentElement());

        // The save alone changes nothing; the GameMode assignment fires the event that rebuilds
        // the list on the next step, and only then does level03 read notStarted.
        Save("level03", "1;0;0;0");
        Level.GameMode = GameMode.Parking;
        Host.Step();
        Assert.Equal(LevelState.notStarted, Buttons()[2].State);
        // Hard reads the Hard keys, and none are saved, so only the first level is open.
        Level.GameDifficulty = GameDifficulty.Hard;
        Host.Step();
        Assert.Equal(new[] { LevelState.notStarted, LevelState.Locked, LevelState.Locked, LevelState.Locked, LevelState.Locked }, Buttons().Select(b => b.State));
        Assert.Equal(2, manager.list.CalculateCurrentElement());
    }

    [Theory]
    [InlineData(0, "1,000")]
    [InlineData(1, "750")]
    [InlineData(2, "500")]
    [InlineData(3, null)]
    public void MissionRewardLosesAQuarterPerStarAndIsATickAtThree(int stars, string reward)
    {
        // The second field is the star count; each star takes a quarter off 1,000: 0 gives 1,000,
        // 1 gives 750, 2 gives 500, and 3 hides the reward behind the tick.
        Save("level01", "2;" + stars + ";100;10");
        MissionList();
        Host.Step();
        var button = Buttons()[0];
        Assert.Equal(reward, Shown(button.reward));
        Assert.Equal(reward == null, button.tick.activeSelf);
    }

    [Fact]
    public void MissionNumberIsTheNumberInTheLevelNameOrTheWholeName()
    {
        var levels = GameConfigDataManager.Instance.Config.ModeConfigs[GameMode.Parking].LevelsConfig;
        // "bonus" has no number, so its label is the whole name; it sorts first, and level12 sorts
        // after level05 by its number.
        levels["level12"] = new ModeLevelConfig();
        levels["bonus"] = new ModeLevelConfig();
        MissionList();
        Host.Step();
        Assert.Equal(new[] { "bonus", "1", "2", "3", "4", "5", "12" }, Buttons().Select(b => b.levelNumber.Text));
    }

    [Fact]
    public void MissionClickOpensTheStoreWhenLockedAndLoadsTheLevelWhenNot()
    {
        Save("level02", "1;0;0;0");
        // The scene builders let Application.LoadLevel and the mission click rebuild these scenes
        // inside the host.
        Host.SetSceneBuilder("menu", () => MissionList());
        Host.SetSceneBuilder(UnitySceneManager.GameSceneName, () => GameScene());
        Application.LoadLevel("menu");
        Garage.CurrentVehicleType = VehicleType.Car2;
        Host.Step();

        // Clicking the locked third mission opens the currency menu and shows the bus in the
        // garage.
        Click(Buttons()[2]);
        Assert.Equal("CurrencyMenu", MenuManager.Instance.CurrentMenu);
        Assert.Equal(VehicleType.SORcn12Bus, Garage.CurrentVehicleType);
        // With payment off, buying fails: the menu closes, Car2 comes back and the menu scene
        // stays loaded.
        CurrencyMenus.BuyShownVehicle();
        Assert.Null(MenuManager.Instance.CurrentMenu);
        Assert.Equal(VehicleType.Car2, Garage.CurrentVehicleType);
        Assert.Equal("menu", Application.loadedLevelName);

        // Level02 was saved as not started, so its click loads the game scene with that level.
        Click(Buttons()[1]);
        StartScene();
        Assert.Equal("game", Application.loadedLevelName);
        Assert.Equal("level02", GameSettings.Instance.loadedLevelSettings.LevelName);
    }

    [Fact]
    public void BuyingTheLockedMissionsVehicleKeepsIt()
    {
        Garage.CurrentVehicleType = VehicleType.Car2;
        MissionList();
        Host.Step();
        Click(Buttons()[2]);
        // With payment on, the bus bought from the locked mission stays the garage vehicle and
        // counts as purchased.
        Paid.SetValue(null, true);
        CurrencyMenus.BuyShownVehicle();
        Assert.Equal(VehicleType.SORcn12Bus, Garage.CurrentVehicleType);
        Assert.True(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.Bus));
    }

    [Fact]
    public void UnlockAllPurchaseUnlocksEveryListedLevel()
    {
        MissionList();
        Host.Step();
        // Attaches the in-app handlers on one button; the AllVehicles purchase then unlocks every
        // listed level, which the list shows after the next step.
        Buttons()[0].ChangeInAppHAndlersAttachment(true);
        Paid.SetValue(null, true);
        StoreManager.Instance.Purchase(IAPItemID.AllVehicles);
        Host.Step();
        Assert.Equal(5, Buttons().Length);
        Assert.All(Buttons(), b => Assert.Equal(LevelState.notStarted, b.State));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UnlockAllPurchaseUnlocksOnSuccessOnlyAndDetachesEitherWay(bool paid)
    {
        Add<MissionButton>().ChangeInAppHAndlersAttachment(true);
        Paid.SetValue(null, paid);
        // The first purchase succeeds or fails according to paid. The second always succeeds, but
        // the handler is already gone, so it unlocks nothing and adds no second "In APP" log.
        StoreManager.Instance.Purchase(IAPItemID.AllVehicles);
        Paid.SetValue(null, true);
        StoreManager.Instance.Purchase(IAPItemID.AllVehicles);
        var scores = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Parking, GameDifficulty.Hard, VehicleType.Car0);
        Assert.Equal(paid, scores.All(s => s.LevelState == LevelState.notStarted));
        Assert.Single(Host.Logs, l => l.StartsWith("Log: In APP"));
    }

    [Fact]
    public void MissionClickInTheGameReloadsTheLevelInPlace()
    {
        Save("level05", "1;0;0;0");
        // The game scene also holds the mission list, as its pause menu does.
        Host.SetSceneBuilder(UnitySceneManager.GameSceneName, () => { GameScene(); MissionList(); });
        Application.LoadLevel(UnitySceneManager.GameSceneName);
        Host.Step();
        var manager = GameManager.Instance;
        MenuManager.Instance.OpenMenu("Pause");
        // The fifth button is level05; clicking it during the game reloads the level in place,
        // keeping the same GameManager and closing the pause menu.
        Click(Buttons()[4]);
        Assert.Same(manager, GameManager.Instance);
        Assert.Equal("level05", GameSettings.Instance.loadedLevelSettings.LevelName);
        Assert.Null(MenuManager.Instance.CurrentMenu);
    }

    [Fact]
    public void LevelOfAnotherSceneryLoadsTheGameSceneAgain()
    {
        Host.SetSceneBuilder(UnitySceneManager.GameSceneName, () => GameScene());
        Application.LoadLevel(UnitySceneManager.GameSceneName);
        StartScene();
        var manager = GameManager.Instance;
        Level.LevelName = "level03";
        // Here LevelLoader rebuilds the game scene: a new GameManager comes up and the Loading
        // menu is open.
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        StartScene();
        Assert.NotSame(manager, GameManager.Instance);
        Assert.Equal("Loading", MenuManager.Instance.CurrentMenu);
        Assert.Equal("level03", GameSettings.Instance.loadedLevelSettings.LevelName);
    }

    [Fact]
    public void MissionCountShowsPassedOverTotalOnceTheVehicleIsBought()
    {
        var count = Counter(VehicleType.SORcn12Bus);
        Host.Step();
        Assert.Equal("locked", Shown(count));
        Paid.SetValue(null, true);
        // Once the bus is bought the counter shows passed over total, 0 of the bus's one level.
        StoreManager.Instance.Purchase(IAPItemID.Bus);
        Assert.Equal("0/1", Shown(count));
        // Saved for Hard; the GameDifficulty change alone refreshes the counter, with no step, and
        // it shows level03 as passed.
        Save("level03", "2;2;100;10", "Hard");
        Level.GameDifficulty = GameDifficulty.Hard;
        Assert.Equal("1/1", Shown(count));
        // Overwriting with a not-started record counts only after the GameMode event refreshes the
        // counter.
        PlayerPrefs.SetString("score_Parking_Hard_level03", "1;0;0;0");
        Level.GameMode = GameMode.Parking;
        Assert.Equal("0/1", Shown(count));
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData("level03", true)]
    [InlineData("level04", false)]
    public void MissionCountStaysLockedUntilAStartedLevelOfTheVehicleRestoresIt(string started, bool restored)
    {
        if (started != null)
            Save(started, "2;1;100;10");
        var count = Counter(VehicleType.SORcn12Bus);
        Host.Step();
        // UnlockAllLevels gives back the bus purchase only when the bus's level03 was already
        // started; level04 or no save leaves it locked.
        LevelScoreDataManager.Instance.UnlockAllLevels();
        Assert.Equal(restored, StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.Bus));
        Assert.Equal(restored ? "1/1" : "locked", Shown(count));
    }

    [Fact]
    public void GarageVehicleNameFollowsTheGarageVehicle()
    {
        Garage.CurrentVehicleType = VehicleType.Car1;
        var label = Add<Label>();
        label.gameObject.AddComponent<SetGarageVehicleName>();
        Host.Step();
        // Car1 is shown by its alias, and the label follows later garage changes without a step.
        Assert.Equal("SMALL VAN", label.Text);
        Garage.CurrentVehicleType = VehicleType.KenworthW900;
        Assert.Equal("CAR TRANSPORT", label.Text);
    }

    [Fact]
    public void GarageVehicleWithoutAliasShowsItsEnumName()
    {
        var alias = SetGarageVehicleName.aliases[VehicleType.Car16];
        // The aliases dictionary is static and shared, so the entry is put back in finally even if
        // the assert fails.
        SetGarageVehicleName.aliases.Remove(VehicleType.Car16);
        try
        {
            var label = Add<Label>();
            label.gameObject.AddComponent<SetGarageVehicleName>();
            Host.Step();
            Garage.CurrentVehicleType = VehicleType.Car16;
            Assert.Equal("Car16", label.Text);
        }
        finally
        {
            SetGarageVehicleName.aliases[VehicleType.Car16] = alias;
        }
    }

    [Fact]
    public void LevelNameShowsTheLevelNumberAndTrafficIsCappedAtTwelve()
    {
        var label = LevelNameScene("level07");
        // The number comes from the name, "level07" shows "7", and the level sets the cap to 12
        // over the scene's 20.
        Assert.Equal("7", label.Text);
        Assert.Equal(12, TrafficManager.Instance.maxActiveCars);
    }

    [Fact]
    public void Level15CapsTrafficAtSixUntilTheNextLevel()
    {
        LevelNameScene("level15");
        Assert.Equal(6, TrafficManager.Instance.maxActiveCars);
        Level.LevelName = "level16";
        // RestartGame rereads the level, so level16 brings the cap back to 12.
        GameManager.Instance.RestartGame();
        Assert.Equal(12, TrafficManager.Instance.maxActiveCars);
    }

    [Fact]
    public void ResetLevelSettingsRestoresTheLoadedLevelWithEvents()
    {
        Level.LevelName = "level03";
        GameScene();
        StartScene();
        Level.LevelName = "level02";
        Level.GameDifficulty = GameDifficulty.Hard;
        var events = new List<string>();
        Level.GameModeChanged += m => events.Add("mode " + m);
        Level.GameDifficultyChanged += d => events.Add("difficulty " + d);
        Level.VehicleTypeChanged += v => events.Add("vehicle " + v);
        // Resetting puts back the settings loaded with the scene (level03, Normal) and fires the
        // mode, difficulty and vehicle events in that order.
        GameSettings.Instance.ResetLevelSettingsToLoaded();
        Assert.Equal(new[] { "mode Parking", "difficulty Normal", "vehicle SORcn12Bus" }, events);
        Assert.Equal("level03", Level.LevelName);
        Assert.Equal("harbour", Level.SceneryName);
        Assert.False(Level.IsModeSandbox());
    }

    [Theory]
    [InlineData(GameMode.Parking, "level03", "harbour", VehicleType.SORcn12Bus)]
    [InlineData(GameMode.Parking, "level05", "city", VehicleType.Car0)]
    [InlineData(GameMode.Template, "level03", "stored", VehicleType.Car7)]
    public void LevelSettingsTakeTheLevelsConfigThenTheModesThenTheStoredValue(GameMode mode, string level, string scenery, VehicleType vehicle)
    {
        // The scenery and vehicle come from the level's config if it has them, then from the
        // mode's, and only otherwise from these stored values; in Template mode neither supplies
        // them, so "stored" and Car7 remain.
        Level.SceneryName = "stored";
        Level.VehicleType = VehicleType.Car7;
        Level.GameMode = mode;
        Level.LevelName = level;
        Assert.Equal(scenery, Level.SceneryName);
        Assert.Equal(vehicle, Level.VehicleType);
    }
}
