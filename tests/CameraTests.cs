/*
 * Drives the vehicle cameras through the Scene base class and checks what
 * CameraSettingsManager.Instance ends up holding. A typical test calls GameScene, creates camera
 * button commands, calls StartScene, then clicks buttons, sends trigger or mouse messages by name
 * and advances time with Host.Step. It then compares the car camera's yaw, distance, pitch, limits
 * and target. The zone tests share one CameraSettingsCollider setup and compare its narrowed
 * limits, pitch 10 to 40 and distance 9, with the 5, 80 and 15 read once the zone no longer
 * applies. The replay tests first record a short level with RecordedLevel, then scrub and play it
 * with MoveRecordingCommand buttons bound to a DragSlider.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.IntroCameraAnimation;
using ParkingGame.Waypoints;
using PM.Utils;
using UnityEngine;
using Xunit;
using CameraType = ParkingGame.Cameras.CameraType;
using Position = ParkingGame.Cameras.RelativeCameraPosition;

public class CameraTests : Scene
{
    static CameraSettingsManager Cameras
    {
        get { return CameraSettingsManager.Instance; }
    }

    /// <summary>
    /// Each command sits on an object that also has a SwitchButton, and the tests read that
    /// button's State to see which view is lit. The object is named after the position, for example
    /// buttonFront.
    /// </summary>
    static CameraPositionCommand CameraButton(Position position, CameraType type = CameraType.Outside)
    {
        var command = new GameObject("button" + position, typeof(SwitchButton)).AddComponent<CameraPositionCommand>();
        command.cameraPosition = position;
        command.cameraType = type;
        return command;
    }

    /// <summary>
    /// xUnit rounds both values to two decimals before comparing, so 3.19 accepts any result that
    /// rounds to 3.19, and -0.15 any that rounds to -0.15.
    /// </summary>
    static void Near(float expected, float actual)
    {
        Assert.Equal(expected, actual, 2);
    }

    [Fact]
    public void CamerasTakeTheVehiclePresetsAndFollowTheButtons()
    {
        GameScene();
        var front = CameraButton(Position.Front);
        var left = CameraButton(Position.Left);
        var cabin = CameraButton(Position.Bonnet, CameraType.Cabin);
        var back = CameraButton(Position.Back);
        var buttons = new[] { front, left, cabin, back };
        StartScene();
        var camera = Cameras.CarCamera;
        // Before any click the Back view is current and its preset is in place: yaw 0, distance 8,
        // pitch 20, maximum distance 15.
        Assert.Equal(Position.Back, Cameras.CurrentCameraPosition);
        Assert.Equal(new[] { 0f, 8f, 20f, 15f }, new[] { camera.yawAngle, camera.distance, camera.pitchAngle, camera.distanceMax });
        Near(3.19f, camera.distanceMin);
        Assert.Equal("sensorCenter", camera.target.name);
        // Only the Back button is lit at start, so StartScene lights the button of the current
        // view and no other.
        Assert.Equal(new[] { back }, buttons.Where(b => b.button.State));

        Click(front);
        Assert.Equal(180f, camera.yawAngle);
        Assert.Equal(new[] { front }, buttons.Where(b => b.button.State));
        // The Cabin button switches to CabCamera and disables the outside car camera's Camera
        // component, and Back turns it on again.
        Click(cabin);
        Assert.True(Cameras.CabCamera.enabled);
        Assert.False(camera.camera.enabled);
        Assert.Equal(new[] { cabin }, buttons.Where(b => b.button.State));
        Click(back);
        Assert.True(camera.camera.enabled);
        Assert.Equal(0f, camera.yawAngle);
        Assert.Equal(new[] { back }, buttons.Where(b => b.button.State));
        Click(left);
        Assert.True(camera.camera.enabled);
        // The Left preset differs from Back in distance (7) and pitch (25) as well as yaw, and it
        // retargets the camera at the sensorLeft object.
        Assert.Equal(new[] { 90f, 7f, 25f }, new[] { camera.yawAngle, camera.distance, camera.pitchAngle });
        Assert.Equal("sensorLeft", camera.target.name);

        // A bus stop listed in a WaypointManager supplies its own yaw, distance and pitch, and its
        // CamPos transform as the target, when SetCameraForBusStop runs.
        var stop = Add<BusStop>();
        stop.CamPos = new GameObject("stopView").transform;
        stop.busOutsideCameraYaw = 45f;
        stop.busOutsideCameraDistance = 10f;
        stop.busOutsideCameraPich = 30f;
        Add<WaypointManager>().Waypoints.Add(stop);
        Cameras.SetCameraForBusStop();
        Assert.Equal(new[] { 45f, 10f, 30f }, new[] { camera.yawAngle, camera.distance, camera.pitchAngle });
        Assert.Same(stop.CamPos, camera.target);
        // LastOutsideCameraSettings still holds yaw 90, from the Left view in use just before, so
        // the bus stop view does not overwrite it.
        Assert.Equal(90f, Cameras.LastOutsideCameraSettings.YawAngle);
    }

    [Fact]
    public void CameraLimitsComeFromTheVehicleBoundsAndSettings()
    {
        // With level03 and the bounds set below, distanceMax reads 25 and distance 14, not the 15
        // and 8 of the first test.
        Settings.GameSettings.Instance.levelSettings.LevelName = "level03";
        // After GameScene, the Renderer that the search finds is resized to a box 3 by 4 by 12,
        // with half-sizes 1.5, 2 and 6.
        GameScene();
        ((Renderer)Object.FindObjectOfType(typeof(Renderer))).bounds = new Bounds(Vector3.zero, new Vector3(3f, 4f, 12f));
        CameraButton(Position.Back);
        StartScene();
        // The two longest half-sizes, 6 and 2, of the bus.
        Near(Mathf.Sqrt(40f) + 0.5f, Cameras.CarCamera.distanceMin);
        Assert.Equal(25f, Cameras.CarCamera.distanceMax);
        Assert.Equal(14f, Cameras.CarCamera.distance);
    }

    [Theory]
    [InlineData(false, Position.Left, 90f)]
    [InlineData(true, Position.Right, 270f)]
    public void ReverseSteeringSwapsLeftAndRight(bool reverse, Position expected, float yaw)
    {
        GameScene();
        var left = CameraButton(Position.Left);
        StartScene();
        // Reverse steering is set after StartScene and takes effect at the click. With it on, the
        // Left button selects Right, yaw 270 and the sensorRight target; with it off, it gives
        // Left and 90.
        PlayerInput.Instance.ReverseSteering = reverse;
        Click(left);
        Assert.Equal(expected, Cameras.CurrentCameraPosition);
        Assert.Equal(yaw, Cameras.CarCamera.yawAngle);
        Assert.Equal("sensor" + expected, Cameras.CarCamera.target.name);
    }

    [Fact]
    public void PositionWithoutButtonTurnsToFreeMode()
    {
        GameScene();
        var back = CameraButton(Position.Back);
        StartScene();
        // Clearing the target first shows that the free-mode switch assigns sensorCenter itself
        // rather than leaving the previous target.
        Cameras.CarCamera.target = null;
        // No button exists for Right, so asking for that view puts the manager in free mode and
        // unlights the Back button.
        Cameras.SetOutsideCameraPosition(Position.Right);
        Assert.True(Cameras.IsInFreeMode());
        Assert.Equal("sensorCenter", Cameras.CarCamera.target.name);
        Assert.False(back.button.State);
    }

    [Fact]
    public void CameraButtonsWaitForTheIntroAnimation()
    {
        // The intro animation is added before GameScene and lasts 1 s; this test calls no
        // StartScene, so only Host steps move the scene along.
        Add<IntroCameraAnimations>().duration = 1f;
        GameScene();
        var left = CameraButton(Position.Left);
        var front = CameraButton(Position.Front);
        CameraButton(Position.Back);
        Host.Step(0.5f);
        // At 0.5 s the animation is still running, so the click is ignored and yaw stays at the
        // Back preset's 0.
        Click(left);
        Assert.Equal(0f, Cameras.CarCamera.yawAngle);
        Host.Step(0.5f);
        Host.Step(0.5f);
        // By 1.5 s the animation has finished and the vehicle's limits are in place, so the next
        // click takes effect.
        Near(3.19f, Cameras.CarCamera.distanceMin);
        Click(front);
        Assert.Equal(180f, Cameras.CarCamera.yawAngle);
    }

    /// <summary>
    /// Every field differs from the 5, 80 and 15 limits the tests read outside a zone, so both the
    /// narrowing and the later restore are visible.
    /// </summary>
    static CameraSettingsCollider Zone()
    {
        var zone = Add<CameraSettingsCollider>();
        zone.pitchAngleMin = 10f;
        zone.pitchAngleMax = 40f;
        zone.distanceMax = 9f;
        return zone;
    }

    /// <summary>
    /// Ordered like Zone's fields: minimum pitch, maximum pitch, maximum distance.
    /// </summary>
    static float[] Limits()
    {
        var camera = Cameras.CarCamera;
        return new[] { camera.pitchAngleMin, camera.pitchAngleMax, camera.distanceMax };
    }

    [Fact]
    public void CameraZoneNarrowsLimitsWhileTheVehicleIsInsideUntilGameOver()
    {
        var manager = GameScene();
        CameraButton(Position.Back);
        var center = CameraButton(Position.Center);
        StartScene();
        // Center is chosen before entering, so the test can see the zone switch the view to Back
        // and later see Center come back.
        Click(center);
        var zone = Zone();
        // The trigger message is sent by name instead of through physics, with the collider that
        // Body("Vehicle") returns.
        zone.SendMessage("OnTriggerEnter", Body("Vehicle"));
        Assert.Equal(new[] { 10f, 40f, 9f }, Limits());
        Assert.Equal(Position.Back, Cameras.CurrentCameraPosition);

        // After the vehicle is moved to z 20 and one step runs, the default limits return and the
        // Center view is active again, with pitch 70 and distance 12.
        manager.Vehicle.transform.position = new Vector3(0, 0, 20);
        Host.Step();
        Assert.Equal(new[] { 5f, 80f, 15f }, Limits());
        Assert.Equal(Position.Center, Cameras.CurrentCameraPosition);
        Assert.Equal(new[] { 70f, 12f }, new[] { Cameras.CarCamera.pitchAngle, Cameras.CarCamera.distance });
    }

    [Fact]
    public void CameraZoneRestoresEntryValuesOnceTheLastVehicleColliderLeaves()
    {
        GameScene();
        CameraButton(Position.Back);
        StartScene();
        var zone = Zone();
        var wheels = Body("Vehicle");
        var body = Body("Vehicle");
        // Two colliders of the same vehicle enter. The limits stay narrowed after the first one
        // leaves and return only when the second leaves.
        zone.SendMessage("OnTriggerEnter", wheels);
        zone.SendMessage("OnTriggerEnter", body);
        // A distance changed inside the zone is dropped on the last exit: distance goes back to 8,
        // the value held on entry.
        Cameras.CarCamera.distance = 4f;
        zone.SendMessage("OnTriggerExit", wheels);
        Assert.Equal(new[] { 10f, 40f, 9f }, Limits());
        zone.SendMessage("OnTriggerExit", body);
        Assert.Equal(new[] { 5f, 80f, 15f }, Limits());
        Assert.Equal(8f, Cameras.CarCamera.distance);
        Assert.False(Cameras.BlockTopView);
    }

    [Fact]
    public void CameraZoneWaitsHalfASecondOnTheCamera()
    {
        GameScene();
        // One step without StartScene is enough here for the car camera to exist with its default
        // maximum pitch of 80.
        Host.Step();
        var zone = Zone();
        var eye = Body("Camera");
        // A Camera collider takes effect only after about half a second inside: at 0.4 s
        // pitchAngleMax is still 80, and at 0.6 s it is 40.
        zone.SendMessage("OnTriggerEnter", eye);
        Host.Step(0.4f);
        Assert.Equal(80f, Cameras.CarCamera.pitchAngleMax);
        Host.Step(0.2f);
        Assert.Equal(40f, Cameras.CarCamera.pitchAngleMax);

        // Leaving for 0.2 s and coming back keeps the narrowed value. After a final exit the
        // default returns only with the same delay: still 40 at 0.4 s, 80 at 0.6 s.
        zone.SendMessage("OnTriggerExit", eye);
        Host.Step(0.2f);
        zone.SendMessage("OnTriggerEnter", eye);
        Host.Step(0.4f);
        Assert.Equal(40f, Cameras.CarCamera.pitchAngleMax);
        zone.SendMessage("OnTriggerExit", eye);
        Host.Step(0.4f);
        Assert.Equal(40f, Cameras.CarCamera.pitchAngleMax);
        Host.Step(0.2f);
        Assert.Equal(80f, Cameras.CarCamera.pitchAngleMax);
    }

    [Fact]
    public void HeldNudgeMovesTheCameraTargetEachFrame()
    {
        var manager = GameScene();
        StartScene();
        // ApplicationInitialization is added so the nudge object stays active, as the next
        // assertion checks; the theory below covers when it hides.
        Add<ApplicationInitialization>();
        var nudge = new GameObject("nudge", typeof(Button)).AddComponent<MoveCameraTargetCommand>();
        nudge.ButtonAxis = CameraDirectionAxis.Minus_X_Axis;
        Assert.True(nudge.gameObject.activeSelf);
        var target = Cameras.CarCamera.target;
        // The button is held for two steps and released before a third, after which the target's
        // local x reads -0.15.
        nudge.SendMessage("OnMouseDown");
        Host.Step();
        Host.Step();
        nudge.SendMessage("OnMouseUp");
        Host.Step();
        Near(-0.15f, target.localPosition.x);

        // With the button held again through RestartGame, local x reads -0.2 one step later.
        nudge.SendMessage("OnMouseDown");
        manager.RestartGame();
        Host.Step();
        Near(-0.2f, target.localPosition.x);
    }

    [Theory]
    [InlineData(false, NetworkReachability.NotReachable, "false", true)]
    [InlineData(true, NetworkReachability.NotReachable, "true", false)]
    [InlineData(true, NetworkReachability.ReachableViaCarrierDataNetwork, "true", true)]
    [InlineData(true, NetworkReachability.ReachableViaLocalAreaNetwork, "false", false)]
    public void NudgeShowsOnlyOnlineWhenTheRemoteFlagAllows(bool initialized, NetworkReachability reachability, string flag, bool shown)
    {
        // Reflection replaces PluginManager's private static parameters with a single
        // CAN_DISABLE_GUI entry holding the row's flag; being static, the value stays set after
        // the test ends.
        typeof(PluginManager).GetField("parameters", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new Dictionary<string, object> { { "CAN_DISABLE_GUI", flag } });
        Host.SetReachability(reachability);
        // Rows: without ApplicationInitialization the nudge stays shown whatever the network or
        // flag. Once initialized, it shows only when the device is reachable and the flag is
        // "true", so being offline with "true" or online with "false" hides it.
        if (initialized)
            Add<ApplicationInitialization>();
        Add<GameManager>();
        var nudge = new GameObject("nudge", typeof(Button)).AddComponent<MoveCameraTargetCommand>();
        Assert.Equal(shown, nudge.gameObject.activeSelf);
    }

    static MouseLook Look()
    {
        // The pointer goes down at (100,100) and one step runs, so later moves are measured from
        // that point.
        var look = new GameObject("look", typeof(DynamicDpad)).AddComponent<MouseLook>();
        Host.SetPointer(new Vector3(100, 100, 0), true);
        Host.Step();
        return look;
    }

    [Fact]
    public void MouseLookTurnsWithThePadDrag()
    {
        var look = Look();
        // A drag of 50 px right and 20 px up gives yaw 15 and pitch -6, read as 354. Both fit 0.3
        // degrees per pixel, with an upward drag lowering pitch.
        Host.SetPointer(new Vector3(150, 120, 0), true);
        Host.Step();
        Host.Step();
        var angles = look.transform.localEulerAngles;
        Near(360f - 6f, angles.x);
        Near(15f, angles.y);
    }

    [Fact]
    public void MouseLookPitchStaysWithinItsLimits()
    {
        var look = Look();
        // A 300 px upward drag held for six steps leaves pitch at 300, that is -60 degrees, and it
        // goes no further.
        Host.SetPointer(new Vector3(100, 400, 0), true);
        for (int i = 0; i < 6; i++)
            Host.Step();
        Near(300f, look.transform.localEulerAngles.x);
        // A drag down to y 0 then brings pitch to 315, that is -45 degrees.
        Host.SetPointer(new Vector3(100, 0, 0), true);
        Host.Step();
        Near(315f, look.transform.localEulerAngles.x);
    }

    /// <summary>
    /// Backward commands scrub toward the recording's start, and only the forward one sets
    /// PlayWithDisableGUI. With moveSpeed 1, two 0.1 s steps move the time back 0.2 s, as the scrub
    /// test checks.
    /// </summary>
    static MoveRecordingCommand Replay(DragSlider slider, bool play)
    {
        var command = new GameObject("replay", typeof(Button)).AddComponent<MoveRecordingCommand>();
        command.dragSlider = slider;
        command.direction = play ? Direction.Forward : Direction.Backward;
        command.moveSpeed = 1f;
        command.PlayWithDisableGUI = play;
        return command;
    }

    /// <summary>A level played to its 1 s limit, the vehicle driving 1 a frame: recorded z 0..9.</summary>
    static GameManager RecordedLevel()
    {
        var manager = GameScene();
        manager.timeLimit = 1f;
        Add<GameStateRecorder>();
        Add<AudioManager>();
        // This is the DragObserver camera that replay playback turns off and back on in the tests
        // below.
        Add<DragObserver>().Cam = new GameObject("drag").AddComponent<Camera>();
        StartScene(0.1f);
        // Each of the twelve 0.1 s steps is preceded by a 1 unit move, so the run goes past the 1
        // s time limit.
        for (int i = 0; i < 12; i++)
        {
            manager.Vehicle.transform.position += new Vector3(0, 0, 1);
            Host.Step(0.1f);
        }
        return manager;
    }

    [Fact]
    public void ReplayButtonsScrubAndPlayTheRecording()
    {
        var manager = RecordedLevel();
        var recorder = GameStateRecorder.Instance;
        var slider = Add<DragSlider>();
        var scrub = Replay(slider, false);
        var play = Replay(slider, true);
        var camera = Cameras.CarCamera.camera;
        // Holding the backward button moves ElapsedTime back 0.2 s over two 0.1 s steps, and the
        // slider shows the fraction of the recording reached.
        scrub.SendMessage("OnMouseDown");
        var end = manager.ElapsedTime;
        Host.Step(0.1f);
        Host.Step(0.1f);
        Near(end - 0.2f, manager.ElapsedTime);
        Near((manager.ElapsedTime - recorder.recordingStartTime) / (recorder.recordingEndTime - recorder.recordingStartTime), slider.Value);
        // Within ten more steps the slider reaches 0; releasing the button then leaves ElapsedTime
        // at the recording's start.
        Assert.True(Host.StepUntil(() => slider.Value == 0f, 10, 0.1f));
        scrub.SendMessage("OnMouseUp");
        Host.Step(0.1f);
        Near(recorder.recordingStartTime, manager.ElapsedTime);

        // A press and release, a step, then a second press. While the replay plays, the car
        // camera's far clip plane is 400 and the DragObserver camera is off.
        play.SendMessage("OnMouseDown");
        play.SendMessage("OnMouseUp");
        Host.Step(0.1f);
        play.SendMessage("OnMouseDown");
        Assert.Equal(400f, camera.farClipPlane);
        Assert.False(DragObserver.Instance.Cam.enabled);
        // Playback runs until AudioManager is paused, within 60 steps. By then the slider, the
        // time and the vehicle (z 9) are at the recording's end, and both cameras are back to far
        // clip 1000 and enabled.
        Assert.True(Host.StepUntil(() => AudioManager.Instance.Pause, 60));
        Assert.Equal(1f, slider.Value);
        Near(recorder.recordingEndTime, manager.ElapsedTime);
        Near(9f, manager.Vehicle.transform.position.z);
        Assert.Equal(1000f, camera.farClipPlane);
        Assert.True(DragObserver.Instance.Cam.enabled);
    }

    [Fact]
    public void ReplayStopsOnAudioPauseAndOnRestart()
    {
        var manager = RecordedLevel();
        var play = Replay(Add<DragSlider>(), true);
        // Starting from time 0 leaves room for the replay to play before the audio is paused.
        GameStateRecorder.Instance.SetTime(0f);
        play.SendMessage("OnMouseDown");
        Host.Step();
        // Pausing the audio stops the replay: ElapsedTime stays the same across the next step, and
        // the camera changes are undone.
        AudioManager.Instance.Pause = true;
        Host.Step();
        var stopped = manager.ElapsedTime;
        Host.Step();
        Assert.Equal(stopped, manager.ElapsedTime);
        Assert.Equal(1000f, Cameras.CarCamera.camera.farClipPlane);
        Assert.True(DragObserver.Instance.Cam.enabled);

        // A replay left running would reach the new recording's end and pause the new level's audio.
        play.SendMessage("OnMouseDown");
        // The replay is started again and RestartGame is called straight after; three steps later
        // the audio is not paused and both cameras are restored.
        manager.RestartGame();
        for (int i = 0; i < 3; i++)
            Host.Step();
        Assert.False(AudioManager.Instance.Pause);
        Assert.Equal(1000f, Cameras.CarCamera.camera.farClipPlane);
        Assert.True(DragObserver.Instance.Cam.enabled);
    }
}
