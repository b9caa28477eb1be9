/*
 * Tests level-building pieces and level-wide services one at a time. Each test creates its objects
 * through the Scene base class, sets fields directly, sends engine messages by name and advances
 * time with Host.Step. The tests cover the LevelElementManager registry and its duplicate and
 * overlap checks, copying elements through ElementSerializable, and mines. They also cover
 * additive scenery loading, the parking precision indicator, the time comment, steering layout
 * buttons, screen-dependent layout, singletons, and car settings downloaded from a local
 * ReplacementServer. xUnit runs the constructor before each test, and it clears the static
 * LoadLevelAdditiveTrigger.lastLoadedLevel, which otherwise keeps its value from one test to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Levels.Mines;
using ParkingGame.UI;
using ParkingGame.Waypoints;
using Settings;
using Stubs.Server;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : Scene
{
    public LevelTests()
    {
        LoadLevelAdditiveTrigger.lastLoadedLevel = null;
    }

    /// <summary>
    /// A 2 by 2 by 2 box centred on x, so the boxes of two elements overlap when their x values are
    /// less than 2 apart.
    /// </summary>
    static LevelElement Element(string name, float x)
    {
        var element = Add<LevelElement>(name);
        element.transform.localPosition = new Vector3(x, 0, 0);
        element.gameObject.AddComponent<Renderer>().bounds = new Bounds(new Vector3(x, 0, 0), new Vector3(2, 2, 2));
        return element;
    }

    [Fact]
    public void ElementManagerTracksAndClearsElements()
    {
        // Adding a LevelElement, Obstacle or Mine lists it, while nested scenery is not listed.
        // RemoveClient takes the mine back out of the list but does not destroy it.
        var manager = LevelElementManager.Instance;
        var first = Add<LevelElement>();
        var obstacle = Add<Obstacle>();
        var unlisted = Add<Mine>();
        var scenery = Add<NestedLevelElement>();
        manager.RemoveClient(unlisted);
        Assert.Equal(new LevelElement[] { first, obstacle }, manager.Elements);
        // A destroyed element leaves the list after the next step.
        Object.Destroy(first.gameObject);
        Host.Step();
        Assert.Equal(new LevelElement[] { obstacle }, manager.Elements);

        // ClearScenery destroys only the nested scenery. ClearElements then destroys the listed
        // obstacle and also the mine removed from the list, and empties the list without a step.
        // Assert.False on a component uses its bool conversion, which is false once the object is
        // destroyed.
        manager.ClearScenery();
        Host.Step();
        Assert.False(scenery);
        Assert.True(obstacle);
        manager.ClearElements();
        Assert.False(obstacle);
        Assert.False(unlisted);
        Assert.Empty(manager.Elements);
    }

    [Fact]
    public void DuplicatesAndIntersectionsArePairedOnce()
    {
        // a and b are only 0.005 apart, so they form the one duplicate pair. c at 1.5 overlaps
        // both (a spans -1..1, c spans 0.5..2.5), and d at 10 overlaps none. Each overlapping pair
        // appears once, in creation order: ab, ac, bc.
        var a = Element("a", 0f);
        var b = Element("b", 0.005f);
        Element("c", 1.5f);
        Element("d", 10f);
        Assert.Equal(new[] { Tuple.Create(a, b) }, LevelElementManager.Instance.GetDuplicates());
        var pairs = LevelElementManager.Instance.GetIntersections();
        Assert.Equal(new[] { "ab", "ac", "bc" }, pairs.Select(p => p[0].name + p[1].name));
    }

    static ObstacleWithChild Stack()
    {
        var stack = Add<ObstacleWithChild>();
        stack.childTransforms = new[] { new GameObject("top").transform, new GameObject("side").transform };
        foreach (var child in stack.childTransforms)
            child.parent = stack.transform;
        return stack;
    }

    static void SamePose(Transform expected, Transform actual)
    {
        // Rotations are compared by where they send a probe vector, not by quaternion components,
        // so q and -q, which rotate alike, both pass. Positions, turned probes and scales must
        // agree within 1e-3.
        var probe = new Vector3(1, 2, 3);
        Assert.True((expected.localPosition - actual.localPosition).magnitude < 1e-3f
            && (expected.localRotation * probe - actual.localRotation * probe).magnitude < 1e-3f
            && (expected.localScale - actual.localScale).magnitude < 1e-3f, actual.name);
    }

    [Fact]
    public void SavedElementLoadsBackIntoAnother()
    {
        var saved = Stack();
        // The root and both children get distinct poses, including a scale of 2 on the root, so
        // the copy is checked for every transform and field.
        saved.transform.localPosition = new Vector3(1, 2, 3);
        saved.transform.localRotation = Quaternion.Euler(10, 45, 0);
        saved.transform.localScale = new Vector3(2, 2, 2);
        saved.childTransforms[0].localPosition = new Vector3(0, 1, 0);
        saved.childTransforms[1].localRotation = Quaternion.Euler(0, 30, 5);
        saved.childTransforms[1].localScale = new Vector3(1, 3, 1);
        var loaded = Stack();
        // Assigning the saved element's ElementSerializable to the second stack moves its root and
        // each child into the saved poses.
        loaded.ElementSerializable = saved.ElementSerializable;
        SamePose(saved.transform, loaded.transform);
        for (int i = 0; i < 2; i++)
            SamePose(saved.childTransforms[i], loaded.childTransforms[i]);
    }

    [Fact]
    public void ElementParametersSurviveARoundTrip()
    {
        var cone = Add<Obstacle>();
        // Element-specific fields travel too: an Obstacle's type and a camera zone's four limits
        // come back unchanged after the copy.
        cone.myType = TriangleChecker.TypeOfObject.Cone;
        var obstacle = Add<Obstacle>();
        obstacle.ElementSerializable = cone.ElementSerializable;
        Assert.Equal(TriangleChecker.TypeOfObject.Cone, obstacle.myType);

        var zone = Add<CameraSettingsCollider>();
        zone.heightMax = 1f;
        zone.pitchAngleMin = 2f;
        zone.pitchAngleMax = 3f;
        zone.distanceMax = 4f;
        var copy = Add<CameraSettingsCollider>();
        copy.ElementSerializable = zone.ElementSerializable;
        Assert.Equal(new[] { 1f, 2f, 3f, 4f }, new[] { copy.heightMax, copy.pitchAngleMin, copy.pitchAngleMax, copy.distanceMax });
    }

    /// <summary>A mine behind the vehicle, and a collider two levels under the vehicle's body.</summary>
    static Mine MineScene(out Collider wheel, out Rigidbody body)
    {
        var manager = GameScene();
        StartScene();
        // The vehicle gets a Rigidbody and the wheel collider sits under an axle below it, so the
        // mine's push has to reach the body two transforms up.
        body = manager.Vehicle.gameObject.AddComponent<Rigidbody>();
        var axle = new GameObject("axle").transform;
        axle.parent = body.transform;
        wheel = Body("Vehicle");
        wheel.transform.parent = axle;
        var mine = Add<Mine>();
        mine.transform.position = new Vector3(0, 0, -1);
        return mine;
    }

    [Fact]
    public void MineThrowsTheVehicleOnceAndRearmsAfterFourSeconds()
    {
        var mine = MineScene(out var wheel, out var body);
        // The first entry sets a velocity. After it is cleared, entries at once and after 3.9 s
        // leave it at zero, and one after 4.1 s throws the vehicle again.
        mine.SendMessage("OnTriggerEnter", wheel);
        Assert.NotEqual(Vector3.zero, body.velocity);
        body.velocity = Vector3.zero;
        mine.SendMessage("OnTriggerEnter", wheel);
        Host.Step(3.9f);
        mine.SendMessage("OnTriggerEnter", wheel);
        Assert.Equal(Vector3.zero, body.velocity);
        Host.Step(0.2f);
        mine.SendMessage("OnTriggerEnter", wheel);
        Assert.NotEqual(Vector3.zero, body.velocity);
    }

    [Theory]
    [InlineData(true, GameDifficulty.Normal)]
    [InlineData(false, GameDifficulty.Baby)]
    public void MineIsIdleWhenPausedOrOnBaby(bool paused, GameDifficulty difficulty)
    {
        GameSettings.Instance.levelSettings.GameDifficulty = difficulty;
        var mine = MineScene(out var wheel, out var body);
        // Either pause or the Baby difficulty keeps the mine from pushing, and CanApplyForce stays
        // true, so the mine is not spent.
        GameManager.Instance.IsPaused = paused;
        mine.SendMessage("OnTriggerEnter", wheel);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.True(mine.CanApplyForce);
    }

    static LoadLevelAdditiveTrigger Trigger(string level)
    {
        var trigger = Add<LoadLevelAdditiveTrigger>();
        trigger.levelToLoad = level;
        return trigger;
    }

    [Fact]
    public void VehicleEnteringLoadsTheSceneryAdditively()
    {
        var built = 0;
        // The builder counts how often game_harbour is built.
        Host.SetSceneBuilder("game_harbour", () => built++);
        var old = Add<NestedLevelElement>();
        Trigger("game_harbour").SendMessage("OnTriggerEnter", Body("Vehicle"));
        // The loading indicator is shown at once. The scene builds on the next step, which also
        // destroys the older nested scenery, and a step later the indicator hides and
        // lastLoadedLevel is set.
        Assert.True(LoadingIndicator.IsShown);
        Host.Step();
        Assert.Equal(1, built);
        Assert.False(old);
        Host.Step();
        Assert.False(LoadingIndicator.IsShown);
        Assert.Equal("game_harbour", LoadLevelAdditiveTrigger.lastLoadedLevel);
    }

    [Fact]
    public void SceneryLoadsOnlyOnce()
    {
        var loads = new List<string>();
        Host.SetSceneBuilder("game_city", () => loads.Add("city"));
        Host.SetSceneBuilder("game_harbour", () => loads.Add("harbour"));
        Host.SetSceneBuilder("game_forest", () => loads.Add("forest"));
        var car = Body("Vehicle");
        // City, harbour (twice) and forest are all entered before any step, yet only harbour is
        // built. Entering harbour again after the load, through the old trigger or a new one,
        // builds nothing more.
        Trigger("game_city").SendMessage("OnTriggerEnter", car);
        var harbour = Trigger("game_harbour");
        harbour.SendMessage("OnTriggerEnter", car);
        harbour.SendMessage("OnTriggerEnter", car);
        Trigger("game_forest").SendMessage("OnTriggerEnter", car);
        Host.Step();
        Host.Step();
        harbour.SendMessage("OnTriggerEnter", car);
        Trigger("game_harbour").SendMessage("OnTriggerEnter", car);
        Host.Step();
        Host.Step();
        Assert.Equal(new[] { "harbour" }, loads);
    }

    static ParkingIndicator Indicator()
    {
        var indicator = Add<ParkingIndicator>();
        // The bar's mesh is 2 units wide and 0.2 high, and the marker is a separate transform
        // whose local x the tests read. The finish colour is pure green, which the colour test
        // checks through g.
        indicator.precisionBar = new GameObject("bar").AddComponent<exSprite>();
        indicator.precisionBar.transform.parent = indicator.transform;
        indicator.precisionBar.gameObject.AddComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, new Vector3(2, 0.2f, 0));
        indicator.requiredPrecisionIndicator = new GameObject("marker").transform;
        indicator.colorFinish = new Color(0, 1, 0);
        return indicator;
    }

    [Fact]
    public void ParkingIndicatorShowsThePrecisionOfTheSpotParkedAt()
    {
        // The vehicle starts at z 10; the checkpoint lies off at x -10 with a required precision
        // of 0.9.
        var manager = GameScene(new Vector3(0, 0, 10));
        var indicator = Indicator();
        var checkpoint = Add<Checkpoint>();
        checkpoint.transform.position = new Vector3(-10, 0, 0);
        checkpoint.requiredPrecision = 0.9f;
        Add<WaypointManager>().Waypoints.Add(checkpoint);
        StartScene(0.1f);
        var bar = indicator.precisionBar.gameObject;
        var marker = indicator.requiredPrecisionIndicator;
        // The bar is on the GUI layer only while it is shown. At start it is not shown, and the
        // marker sits at 1.6.
        var gui = LayerMask.NameToLayer("GUI");
        Assert.NotEqual(gui, bar.layer);
        Assert.Equal(1.6f, marker.localPosition.x, 3);

        var vehicle = manager.Vehicle.transform;
        // Moving to z 9 and letting 3 s pass shows the bar at scale 0.5.
        vehicle.position = new Vector3(0, 0, 9);
        for (int i = 0; i < 30; i++)
            Host.Step(0.1f);
        Assert.Equal(gui, bar.layer);
        Assert.Equal(0.5f, bar.transform.localScale.x, 2);

        vehicle.position = new Vector3(-9, 0, 0);
        // Entering the checkpoint from nearby moves the marker to 1.8 while the bar stays shown.
        checkpoint.SendMessage("OnTriggerEnter", Body("Vehicle"));
        Host.Step(0.1f);
        Assert.Equal(gui, bar.layer);
        Assert.Equal(1.8f, marker.localPosition.x, 3);
        // Standing on the checkpoint's own position hides the bar again and puts the marker back
        // at 1.6.
        vehicle.position = new Vector3(-10, 0, 0);
        Host.Step(0.1f);
        Assert.NotEqual(gui, bar.layer);
        Assert.Equal(1.6f, marker.localPosition.x, 3);
    }

    [Fact]
    public void BarTurnsFinishColourOnlyPastTheRequiredPrecision()
    {
        var manager = GameScene(new Vector3(0, 0, 10));
        var bar = Indicator().precisionBar;
        StartScene();
        // At z 9.5 the bar settles at 0.75, against 0.5 at z 9 in the test above, and it is not
        // green.
        manager.Vehicle.transform.position = new Vector3(0, 0, 9.5f);
        for (int i = 0; i < 30; i++)
            Host.Step(0.1f);
        Assert.Equal(0.75f, bar.transform.localScale.x, 2);
        Assert.Equal(0f, bar.color.g);
        manager.Vehicle.transform.position = new Vector3(0, 0, 9.9f);
        // At z 9.9 the scale grows over several steps. Green stays 0 while the scale is at most
        // 0.8, and the bar reaches full green within 120 more steps.
        for (int i = 0; i < 60 && bar.transform.localScale.x <= 0.8f; i++)
        {
            Assert.Equal(0f, bar.color.g);
            Host.Step();
        }
        Assert.True(Host.StepUntil(() => bar.color.g > 0.99f, 120));
    }

    [Fact]
    public void TimeCommentJudgesElapsedPlusPenaltyTime()
    {
        var comment = new GameObject("comment", typeof(Label));
        var texts = comment.AddComponent<ConditionalText>();
        // Two thresholds split the total into three bands, each with its own text, from EXCELLENT!
        // for the lowest to TRY FASTER beyond 20.
        texts.thresholds = new[] { 10f, 20f };
        texts.texts = new[] { "EXCELLENT!", "GOOD", "TRY FASTER" };
        comment.AddComponent<SetTimeComment>();
        var manager = GameScene();
        StartScene(1f);
        var cone = Add<Obstacle>();
        cone.collisionPenalty = 8f;
        // The collision is sent by name with a Collision whose collider is on the cone's object,
        // so the cone's 8 s penalty is charged.
        manager.Vehicle.SendMessage("OnCollisionEnter", new Collision { collider = cone.gameObject.AddComponent<Collider>() });
        for (int i = 0; i < 4; i++)
            Host.Step(1f);
        // The few 1 s steps of driving plus the 8 s penalty fall between 10 and 20, so once the
        // vehicle reaches z 20 the label reads GOOD.
        manager.Vehicle.transform.position = new Vector3(0, 0, 20);
        Host.Step(1f);
        Assert.Equal("GOOD", comment.GetComponent<Label>().Text);
    }

    /// <summary>
    /// Each command's object carries a SwitchButton, whose State is read through States.
    /// </summary>
    static T Layout<T>(string name) where T : SwitchButtonCommand
    {
        return new GameObject(name, typeof(SwitchButton)).AddComponent<T>();
    }

    static bool[] States(params SwitchButtonCommand[] commands)
    {
        return commands.Select(c => c.button.State).ToArray();
    }

    [Fact]
    public void SteeringHandButtonsStartFromTheSavedHandAndSwitchOnTap()
    {
        // The saved hand decides which button is lit after the first step. Tapping Right lights
        // that button alone and saves it.
        PlayerPrefs.SetInt("SteeringHand", (int)SteeringHand.Left);
        var left = Layout<SetSteeringLayoutHandCommand>("left");
        var right = Layout<SetSteeringLayoutHandCommand>("right");
        left.handValue = SteeringHand.Left;
        right.handValue = SteeringHand.Right;
        Host.Step();
        Assert.Equal(new[] { true, false }, States(left, right));
        Click(right);
        Assert.Equal(new[] { false, true }, States(left, right));
        Assert.Equal((int)SteeringHand.Right, PlayerPrefs.GetInt("SteeringHand"));
    }

    [Fact]
    public void SteeringTypeButtonsFollowEachOtherOnEveryVisit()
    {
        PlayerPrefs.SetInt("SteeringType", 2);
        SetSteeringLayoutTypeCommand[] types = null;
        // The builder makes three new type buttons, with values 0 to 2, each time options loads,
        // so types always points at the latest set.
        Host.SetSceneBuilder("options", () =>
        {
            types = Enumerable.Range(0, 3).Select(i => Layout<SetSteeringLayoutTypeCommand>("type" + i)).ToArray();
            for (int i = 0; i < types.Length; i++)
                types[i].typeValue = i;
        });
        Application.LoadLevel("options");
        Host.Step();
        Assert.Equal(new[] { false, false, true }, States(types));
        Click(types[0]);
        Assert.Equal(new[] { true, false, false }, States(types));
        Assert.Equal(0, PlayerPrefs.GetInt("SteeringType"));

        // The second visit's new buttons start from the saved 0 and still switch one another off.
        Application.LoadLevel("options");
        Host.Step();
        Assert.Equal(new[] { true, false, false }, States(types));
        Click(types[2]);
        Assert.Equal(new[] { false, false, true }, States(types));
    }

    [Fact]
    public void RenderQueueSetsOnlyTheListedMaterials()
    {
        var glass = new GameObject("glass");
        glass.AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
        glass.AddComponent<SetRenderQueue>();
        // Of the two materials, only the first is moved to queue 3000; the second keeps 2000.
        Assert.Equal(new[] { 3000, 2000 }, glass.GetComponent<Renderer>().materials.Select(m => m.renderQueue));
    }

    /// <summary>An inactive object, so fields can be set before the component awakes.</summary>
    static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Theory]
    [InlineData(1024, 768, 1f)]
    [InlineData(1280, 800, 1.6f)]
    [InlineData(1920, 1080, 2f)]
    [InlineData(2560, 1080, 3.333f)]
    public void SpriteScaleFollowsTheScreenAspect(int width, int height, float scale)
    {
        Host.SetScreen(width, height);
        var fit = Inactive<SetSpriteScaleToAspect>();
        fit.sprite = fit.gameObject.AddComponent<exSprite>();
        fit.aspectMin = new Vector2(4, 3);
        fit.aspectMax = new Vector2(16, 9);
        fit.scaleMin = 1f;
        fit.scaleMax = 2f;
        fit.gameObject.SetActive(true);
        // Scale follows a straight, unclamped line through aspect 4:3 → 1 and 16:9 → 2. For
        // 1280×800 the aspect is 1.6, so t = (1.6 − 1.333) / 0.444 = 0.6 and the scale is 1.6. For
        // 2560×1080 the aspect is 2.370, so t = 2.333 and the scale is 3.333.
        Assert.Equal(scale, fit.sprite.scale.y, 2);
    }

    [Theory]
    [InlineData(1280, 720, true)]
    [InlineData(1920, 1080, false)]
    [InlineData(1080, 1920, false)]
    public void ObjectMovesOnlyOnSmallScreens(int width, int height, bool moved)
    {
        Host.SetScreen(width, height);
        var pad = Inactive<MoveObjectOnDevice>();
        pad.transform.position = new Vector3(5, 0, 0);
        pad.positionChangeVector = new Vector3(0, 1, 0);
        pad.gameObject.SetActive(true);
        // Of the three screens, only 1280×720 moves the object by positionChangeVector; 1920×1080
        // and the portrait 1080×1920 leave it at (5,0,0).
        Assert.Equal(new Vector3(5, moved ? 1 : 0, 0), pad.transform.position);
    }

    [Fact]
    public void SingletonFindsOrMakesOneInstanceKeptAcrossLoads()
    {
        var existing = Add<SteeringButtonsControll>();
        // Instance returns a component already in the scene. For PlayerInput, with none present,
        // one is made on first use and the same one is returned after.
        Assert.Same(existing, SteeringButtonsControll.Instance);
        var made = PlayerInput.Instance;
        Assert.Same(made, PlayerInput.Instance);
        Application.LoadLevel("next");
        // Both instances survive Application.LoadLevel.
        Assert.True(existing);
        Assert.True(made);
    }

    static ReplacementServer SettingsServer()
    {
        // The server gets an empty dictionary and the CarSettings folder next to the test
        // binaries. The process-wide HttpClient.DefaultProxy is pointed at the server's port.
        var server = new ReplacementServer(new Dictionary<string, string>(), Path.Combine(AppContext.BaseDirectory, "CarSettings"));
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    static string Download(string car)
    {
        var answer = "pending";
        // The callback receives an error text, null on success, and the test steps up to 5000
        // times until it has been called.
        SettingsLoader.LoadCarWWW(car, error => answer = error);
        Assert.True(Host.StepUntil(() => answer != "pending", 5000));
        return answer;
    }

    [Fact]
    public void DownloadedCarSettingsApplyToCarAndTrailer()
    {
        using (SettingsServer())
        {
            var manager = GameScene();
            // A second CarDynamics named trailer, with torque 100, shows that loading changes it
            // too.
            var trailer = Add<CarDynamics>("trailer");
            trailer.maxTorque = 100f;
            Add<SettingsLoader>();
            Host.Step();
            Assert.Null(Download("Car0"));
            // LoadCar applies the downloaded Car0 values: 420, 32.5 and 1800 on the car. The
            // trailer gets zero torque, zero steering and a brake force of 900.
            SettingsLoader.LoadCar("Car0", false);
            var car = manager.Vehicle.GetComponent<CarDynamics>();
            Assert.Equal(new[] { 420f, 32.5f, 1800f }, new[] { car.maxTorque, car.maxSteerAngle, car.brakeForce });
            Assert.Equal(new[] { 0f, 0f, 900f }, new[] { trailer.maxTorque, trailer.maxSteerAngle, trailer.brakeForce });
        }
    }

    [Fact]
    public void MissingCarSettingsAreReported()
    {
        using (SettingsServer())
        {
            GameScene();
            Add<SettingsLoader>();
            Host.Step();
            // A car with no settings file yields this two-line error text through the callback.
            Assert.Equal("CAR SETTING\nNOT FOUND", Download("Car9"));
        }
    }
}
