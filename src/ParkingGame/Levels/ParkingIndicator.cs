/*
 * Drives the on-screen parking precision bar. After the level loads it hooks every checkpoint, so
 * a checkpoint whose parking starts becomes the tracked point. After the vehicle loads it tracks
 * the game's precise-parking finish, if that is the finish rule. Each frame it switches the bar on
 * or off when the tracked point's in-zone flag changes. While in the zone, it eases the bar's
 * width and colour toward the point's precision, and a marker shows the required precision along
 * the bar.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using UnityEngine;
using Settings;

namespace ParkingGame.Levels
{
    public class ParkingIndicator : MonoBehaviour
    {
        public exSprite precisionBar;
        public Transform requiredPrecisionIndicator;
        public Color colorStart;
        public Color colorFinish;

        private IParkingPoint currentParkingPoint;

        private List<Checkpoint> checkpoints;

        private PreciseParkingFinish preciseParkingFinish;

        /// <summary>
        /// Only x changes; it is the bar's current width factor.
        /// </summary>
        private Vector3 scale = Vector3.one;

        /// <summary>
        /// Last applied in-zone state; Update compares it with the tracked point to detect changes.
        /// </summary>
        private bool lastState = false;

        private string[] layersNames = new string[]{"GUIInvisible", "GUI"};

        private void Awake()
        {
            // Subscribed in Awake, so GameManager.Instance must already exist when this component
            // wakes.
            ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += Init;
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += InitCheckpoints;
        }

        private void OnDestroy()
        {
            if (ParkingGame.Gameplay.GameManager.Instance != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= Init;
                ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= InitCheckpoints;
                ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
            }
        }

        void Update()
        {
            if (currentParkingPoint != null)
            {
                // Only changes are applied, so SetState does not reset the bar every frame.
                if (lastState != currentParkingPoint.IsInFinishZone)
                {
                    SetState(currentParkingPoint.IsInFinishZone);
                }

                if (lastState)
                {
                    SetBarScale();
                }
            }
        }

        void Init()
        {
            // A checkpoint still being tracked is treated as visited, which falls back to the
            // precise-parking finish.
            if (currentParkingPoint != null && currentParkingPoint is Checkpoint)
            {
                HandleWaypointVisited(currentParkingPoint as Checkpoint);
            }

            if (ParkingGame.Gameplay.GameManager.Instance.FinishMonitor is PreciseParkingFinish)
            {
                preciseParkingFinish = ParkingGame.Gameplay.GameManager.Instance.FinishMonitor as PreciseParkingFinish;
                // Removing before adding keeps one subscription however often the vehicle is
                // reloaded.
                ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
                ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameFinished;
                currentParkingPoint = preciseParkingFinish;
                // Places the required marker and resets the bar before the real in-zone state is
                // applied.
                HandleLevelLoaded();
                SetState(preciseParkingFinish.IsInFinishZone);
            }
            else
            {
                // Other finish rules get no bar and no finish handler.
                ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
                SetState(false);
            }
        }

        void InitCheckpoints()
        {
            checkpoints = new List<Checkpoint>();
            if (WaypointManager.Instance != null && WaypointManager.Instance.Waypoints.Count > 0)
            {
                for (int i = 0; i < WaypointManager.Instance.Waypoints.Count; i++)
                {
                    if (WaypointManager.Instance.Waypoints[i] is Checkpoint)
                    {
                        Checkpoint checkpoint = WaypointManager.Instance.Waypoints[i] as Checkpoint;
                        checkpoints.Add(checkpoint);
                        checkpoint.ParkingStarted += HandleParkingStarted;
                        checkpoint.WaypointVisited += HandleWaypointVisited;
                    }
                }
            }
        }

        private void HandleParkingStarted(Checkpoint obj)
        {
            currentParkingPoint = obj;
            SetRequiredPrecisionIndicator();
        }

        private void HandleWaypointVisited(Waypoint obj)
        {
            // Only the tracked checkpoint hands control back to the finish point; visits to other
            // checkpoints are ignored.
            if (obj == currentParkingPoint)
            {
                currentParkingPoint = preciseParkingFinish;
                SetRequiredPrecisionIndicator();
                SetState(false);
            }
        }

        private void SetBarScale()
        {
            if (precisionBar != null)
            {
                // Eases toward the precision by a factor of 5 times the frame time: at 60 fps
                // about 8% of the remaining gap closes each frame.
                scale.x = Mathf.Lerp(scale.x, currentParkingPoint.ParkingPrecision, Time.deltaTime * 5);
                precisionBar.transform.localScale = scale;

                // The colour fades toward the finish colour only while the bar is past the
                // required precision.
                if (scale.x > currentParkingPoint.RequiredPrecision)
                {
                    precisionBar.color = Color.Lerp(precisionBar.color, colorFinish, Time.deltaTime * 5);
                }
                else
                {
                    precisionBar.color = Color.Lerp(precisionBar.color, colorStart, Time.deltaTime * 5);
                }
            }
        }

        private void SetRequiredPrecisionIndicator()
        {
            if (currentParkingPoint != null)
            {
                // The marker sits at the bar's local x plus the mesh width times the required
                // precision: a bar at 0 with width 2 and required 0.75 puts it at 1.5.
                float barSizeX = precisionBar.transform.GetComponent<MeshFilter>().sharedMesh.bounds.size.x;
                Vector3 position = requiredPrecisionIndicator.localPosition;
                position.x = precisionBar.transform.localPosition.x + barSizeX * currentParkingPoint.RequiredPrecision;
                requiredPrecisionIndicator.localPosition = position;
            }
        }

        private void HandleLevelLoaded()
        {
            SetRequiredPrecisionIndicator();
            SetState(false);
        }

        private void HandleGameFinished()
        {
            ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
            // Only a finish with no time left hides the bar; otherwise it stays as it was.
            if (ParkingGame.Gameplay.GameManager.Instance.TimeLeft == 0)
            {
                SetState(false);
            }
        }

        void SetState(bool state)
        {
            if (!state)
            {
                // Turning off snaps the bar to zero width and the start colour, so it grows from
                // empty next time.
                scale.x = 0;
                precisionBar.transform.localScale = scale;
                precisionBar.color = colorStart;
            }

            lastState = state;

            // Moves the whole indicator between the GUIInvisible and GUI layers, picking the name
            // by Util.BoolToInt of the state.
            Util.MoveToLayer(this.transform, LayerMask.NameToLayer(layersNames[Util.BoolToInt(lastState)]));
        }
    }
}
