// The engine's part for the example: it builds the objects that the menu scene and the game scene
// would hold, with the project's own components, runs frames on the stand-in engine, makes the
// clicks and the drive that a player would make, and prints what the screen shows as it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Traffic_v2;
using ParkingGame.UI;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The last text printed for each label; Frame compares against it, so a label is printed only
    /// when its text first appears or changes.
    /// </summary>
    static readonly Dictionary<Label, string> shown = new Dictionary<Label, string>();

    /// <summary>
    /// Makes a named object parented under parent, so Frame can later print the parent's name as a
    /// prefix.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Labels made here print with their parent's name as a prefix in Frame, e.g.
    /// MissionButton.score.
    /// </summary>
    static Label LabelOn(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Label>();
    }

    /// <summary>
    /// Builds the menu scene's objects: a mission button template handed to a mission list, the
    /// garage vehicle name label and the bus mission counter.
    /// </summary>
    static void BuildMenu()
    {
        new GameObject("ApplicationInitialization", typeof(ApplicationInitialization));
        var template = new GameObject("MissionButton");
        template.SetActive(false);
        var button = template.AddComponent<MissionButton>();
        button.stars = Enumerable.Range(1, 3).Select(i => Child(template, "star" + i)).ToArray();
        // One child for each state, kept in this order in stateParent.
        button.stateParent = new[] { "locked", "notStarted", "started" }.Select(n => Child(template, n)).ToArray();
        button.tick = Child(template, "tick");
        button.levelNumber = LabelOn(template, "number");
        button.levelScore = LabelOn(template, "score");
        button.levelTime = LabelOn(template, "time");
        button.description = LabelOn(template, "description");
        button.distance = LabelOn(template, "distance");
        button.reward = LabelOn(template, "reward");
        var listObject = new GameObject("MissionList");
        var list = listObject.AddComponent<ScrollList>();
        // The scroll list's collider sits on the same object as the list.
        list.BoxCol = listObject.AddComponent<BoxCollider>();
        var manager = listObject.AddComponent<MissionListManager>();
        manager.buttonTemplate = button;
        manager.list = list;
        new GameObject("GarageVehicleName", typeof(Label), typeof(SetGarageVehicleName));
        var count = new GameObject("BusMissions");
        // Counts the bus missions; Main prints "locked" while stateLocked is active, else the
        // sprite text.
        count.AddComponent<GarageVehicleTypeID>().vehicleType = VehicleType.SORcn12Bus;
        var counter = count.AddComponent<MissionCountForSpecifiedVehicle>();
        counter.stateLocked = Child(count, "locked");
        counter.stateUnlocked = Child(count, "unlocked");
        counter.spriteText = counter.stateUnlocked.AddComponent<exSpriteFont>();
    }

    static void BuildGame()
    {
        new GameObject("GameManager", typeof(GameManager));
        new GameObject("Traffic", typeof(TrafficManager));
        new GameObject("LevelName", typeof(Label), typeof(SetLevelName));
        // The vehicle starts at the origin on the Vehicle layer; the drive in Main moves it along
        // z from there.
        var vehicle = new GameObject("vehicle") { layer = LayerMask.NameToLayer("Vehicle") };
        // A box 2 wide, 1.6 high and 5 long, centred on the origin.
        vehicle.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(2f, 1.6f, 5f));
        vehicle.AddComponent<VehicleSize>();
        vehicle.AddComponent<CarDynamics>();
        // Sensors are added before Car because Car's Awake collects them with
        // GetComponentsInChildren when Car is added; adding Car first would leave Sensors empty.
        foreach (var position in new[] { RelativeCameraPosition.Center, RelativeCameraPosition.Front, RelativeCameraPosition.Back })
            Child(vehicle, "sensor" + position).AddComponent<CarSensor>().relativePosition = position;
        vehicle.AddComponent<Car>();
        new GameObject("GameStateRecorder", typeof(GameStateRecorder));
        var carCamera = new GameObject("CarCamera", typeof(Camera));
        // The object stays inactive while CarCameras is added, so its Awake waits until
        // cabinCamera is set; activating it two lines on runs Awake, which registers that cabin
        // camera.
        carCamera.SetActive(false);
        carCamera.AddComponent<CarCameras>().cabinCamera = new GameObject("CabinCamera", typeof(Camera)).GetComponent<Camera>();
        carCamera.SetActive(true);
        // Four outside preset buttons; the Bonnet button below is the only cabin one, and Main
        // finds it by cameraType.
        foreach (var position in new[] { RelativeCameraPosition.Back, RelativeCameraPosition.Front, RelativeCameraPosition.Left, RelativeCameraPosition.Center })
            CameraButton(position, CameraType.Outside);
        CameraButton(RelativeCameraPosition.Bonnet, CameraType.Cabin).gameObject.name = "CabinButton";
        // The finish sits 12 ahead on z, the point where Main's drive stops moving the vehicle.
        new GameObject("Finish", typeof(PreciseParkingFinish)).transform.position = new Vector3(0f, 0f, 12f);
        var indicator = new GameObject("ParkingIndicator").AddComponent<ParkingIndicator>();
        indicator.precisionBar = Child(indicator.gameObject, "bar").AddComponent<exSprite>();
        // The bar's mesh is 2 units wide.
        indicator.precisionBar.gameObject.AddComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, new Vector3(2f, 0.2f, 0f));
        indicator.requiredPrecisionIndicator = Child(indicator.gameObject, "marker").transform;
        indicator.colorStart = new Color(1f, 0f, 0f);
        indicator.colorFinish = new Color(0f, 1f, 0f);
        var comment = new GameObject("TimeComment", typeof(Label));
        var texts = comment.AddComponent<ConditionalText>();
        // A value under 10 gives EXCELLENT!, 10 to under 20 gives GOOD and anything else gives TRY
        // FASTER; e.g. 12.5 gives GOOD.
        texts.thresholds = new[] { 10f, 20f };
        texts.texts = new[] { "EXCELLENT!", "GOOD", "TRY FASTER" };
        comment.AddComponent<SetTimeComment>();
    }

    /// <summary>
    /// Makes one camera preset button: a SwitchButton with its command; it returns the command so
    /// the caller can rename its object.
    /// </summary>
    static CameraPositionCommand CameraButton(RelativeCameraPosition position, CameraType type)
    {
        var go = new GameObject("CameraButton" + position, typeof(SwitchButton));
        var command = go.AddComponent<CameraPositionCommand>();
        command.cameraPosition = position;
        command.cameraType = type;
        return command;
    }

    /// <summary>
    /// Advances the engine by 0.1 s, then prints each label whose text is set and differs from what
    /// was last printed for it.
    /// </summary>
    static void Frame()
    {
        Host.Step(0.1f);
        foreach (var label in ((Label[])UnityEngine.Object.FindObjectsOfType(typeof(Label))))
        {
            string before;
            // Null text is skipped and not recorded, so the first text a label gets is always
            // printed.
            if (label.Text != null && (!shown.TryGetValue(label, out before) || before != label.Text))
            {
                shown[label] = label.Text;
                // Labels without a parent print with no prefix.
                var owner = label.transform.parent == null ? "" : label.transform.parent.gameObject.name + ".";
                Console.WriteLine("  label {0}{1}: {2}", owner, label.gameObject.name, label.Text);
            }
        }
    }

    static void Main()
    {
        // Each scene name is tied to the method that builds its objects.
        Host.SetSceneBuilder("menu", BuildMenu);
        Host.SetSceneBuilder(UnitySceneManager.GameSceneName, BuildGame);
        Console.WriteLine("== menu scene");
        Application.LoadLevel("menu");
        // One frame runs the menu's scripts, and the labels they set are printed.
        Frame();
        foreach (var entry in ((MissionButton[])UnityEngine.Object.FindObjectsOfType(typeof(MissionButton))))
            Console.WriteLine("  mission {0}: {1}", entry.LevelName, entry.State);
        var counter = (MissionCountForSpecifiedVehicle)UnityEngine.Object.FindObjectOfType(typeof(MissionCountForSpecifiedVehicle));
        Console.WriteLine("  bus missions: {0}", counter.stateLocked.activeSelf ? "locked" : counter.spriteText.shownText);

        // The first mission that is not Locked; First throws if every mission is locked.
        var first = ((MissionButton[])UnityEngine.Object.FindObjectsOfType(typeof(MissionButton))).First(b => b.State != ParkingGame.Scoring.LevelState.Locked);
        Console.WriteLine("== click on mission {0}", first.LevelName);
        // Down, then up, in the order a pointer press sends them.
        first.SendMessage("OnMouseDown");
        first.SendMessage("OnMouseUp");
        Console.WriteLine("== game scene: {0}", Application.loadedLevelName);
        // The scene's scripts start in the first frame; GameManager loads the level in the next.
        Frame();
        Frame();
        Console.WriteLine("  traffic cap: {0}", TrafficManager.Instance.maxActiveCars);
        Console.WriteLine("  camera preset: {0}, distance {1:F2}..{2:F2}", CameraSettingsManager.Instance.CurrentCameraPosition, CameraSettingsManager.Instance.CarCamera.distanceMin, CameraSettingsManager.Instance.CarCamera.distanceMax);
        var front = ((CameraPositionCommand[])UnityEngine.Object.FindObjectsOfType(typeof(CameraPositionCommand))).First(c => c.cameraPosition == RelativeCameraPosition.Front);
        // Pressing Front also switches the other preset buttons off, without raising their events.
        front.SendMessage("OnMouseDown");
        front.SendMessage("OnMouseUp");
        Console.WriteLine("  camera preset: {0}, yaw {1:F0}, distance {2:F2}", CameraSettingsManager.Instance.CurrentCameraPosition, CameraSettingsManager.Instance.CarCamera.yawAngle, CameraSettingsManager.Instance.CarCamera.distance);

        // The cabin button is the one with CameraType.Cabin, placed at Bonnet in BuildGame.
        var cabin = ((CameraPositionCommand[])UnityEngine.Object.FindObjectsOfType(typeof(CameraPositionCommand))).First(c => c.cameraType == CameraType.Cabin);
        cabin.SendMessage("OnMouseDown");
        cabin.SendMessage("OnMouseUp");
        Console.WriteLine("  camera: {0}", CameraSettingsManager.Instance.CurrentCamType);
        Console.WriteLine("== driving into the parking spot");
        var finished = false;
        // GameFinished ends the loop below; GameManager raises it when time runs out, or when the
        // vehicle is in the finish zone with enough precision.
        GameManager.Instance.GameFinished += () => finished = true;
        var bar = (ParkingIndicator)UnityEngine.Object.FindObjectOfType(typeof(ParkingIndicator));
        // At most 300 frames, which is 30 s at 0.1 s each and well under the default timeLimit of
        // 120 s.
        for (int frame = 0; frame < 300 && !finished; frame++)
        {
            // Read on every frame from GameManager's current Vehicle.
            var vehicle = GameManager.Instance.Vehicle.transform;
            // At 0.5 a frame from z 0, the vehicle reaches 12 after 24 frames, about 2.4 s, and
            // stays there.
            if (vehicle.position.z < 12f)
                vehicle.position = vehicle.position + new Vector3(0f, 0f, 0.5f);
            Frame();
            // Prints every fifth frame, i.e. every 0.5 s; the indicator counts as shown while its
            // object is on the GUI layer.
            if (frame % 5 == 0)
                Console.WriteLine("  t={0:F1}s z={1:F1} indicator {2}, bar {3:F2}", GameManager.Instance.ElapsedTime, vehicle.position.z, bar.gameObject.layer == LayerMask.NameToLayer("GUI") ? "shown" : "hidden", bar.precisionBar.transform.localScale.x);
        }
        Console.WriteLine("== level finished after {0:F1}s", GameManager.Instance.ElapsedTime);
    }
}
