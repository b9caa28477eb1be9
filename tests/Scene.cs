using System;
using System.Linq;
using System.Reflection;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' small scene helper: a fresh stand-in engine and fresh game singletons for each test,
/// and builders for the objects that the game scene holds.
/// </summary>
public abstract class Scene : IDisposable
{
    protected Scene()
    {
        Host.Reset();
        // The game's singletons and static events live in static fields; a test starts without them.
        foreach (var type in typeof(GameManager).Assembly.GetTypes().Concat(new[] { typeof(MonoBehaviourSingleton<SteeringButtonsControll>), typeof(MonoBehaviourSingleton<PlayerInput>) }))
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly && !field.IsLiteral && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.Name.Contains("nstance") || field.Name.Contains("Instance") || field.Name == "wasInitialized" || field.Name.Contains("IsInitialized") || field.Name == "parameters"))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        Settings.GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
    }

    public void Dispose()
    {
        Host.Reset();
    }

    protected static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>The game scene's core: a vehicle with sensors and bounds, cameras, the finish, GameManager.</summary>
    protected static GameManager GameScene(Vector3 finishAt = default(Vector3))
    {
        var manager = Add<GameManager>();
        var vehicle = new GameObject("vehicle") { layer = LayerMask.NameToLayer("Vehicle") };
        vehicle.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(2f, 1.6f, 5f));
        vehicle.AddComponent<VehicleSize>();
        vehicle.AddComponent<CarDynamics>();
        foreach (RelativeCameraPosition position in Enum.GetValues(typeof(RelativeCameraPosition)))
        {
            var sensor = new GameObject("sensor" + position).AddComponent<CarSensor>();
            sensor.relativePosition = position;
            sensor.transform.parent = vehicle.transform;
        }
        vehicle.AddComponent<Car>();
        // Inactive until its fields are set, as the engine sets a scene's fields before Awake.
        var cameras = new GameObject("cameras", typeof(Camera));
        cameras.SetActive(false);
        cameras.AddComponent<CarCameras>().cabinCamera = new GameObject("cabin").AddComponent<Camera>();
        cameras.SetActive(true);
        Add<PreciseParkingFinish>().transform.position = finishAt == default(Vector3) ? new Vector3(0, 0, 20) : finishAt;
        return manager;
    }

    /// <summary>The frame in which the scene's scripts start, then the one in which GameManager loads the level.</summary>
    protected static void StartScene(float deltaTime = 1 / 60f)
    {
        Host.Step(deltaTime);
        Host.Step(deltaTime);
    }

    /// <summary>A collider on its own object of the named layer, for triggers.</summary>
    protected static Collider Body(string layer)
    {
        return new GameObject(layer) { layer = LayerMask.NameToLayer(layer) }.AddComponent<Collider>();
    }

    protected static void Click(Component button)
    {
        button.SendMessage("OnMouseDown");
        button.SendMessage("OnMouseUp");
    }
}
