/*
 * Mutable bag of per-level settings, including starting values for the intro camera. The
 * constructor sets nothing, so reference-typed members such as TargetOffsetStart and
 * LevelParameters stay null until assigned.
 */
using System.Collections.Generic;
using ParkingGame.GameConfiguration;

namespace ParkingGame.Levels
{
    public class LevelSettings
    {
        public LevelSettings()
        {
        }

        public string LevelName { get; set; }

        public float TargetTime { get; set; }

        public int LastSelectedIntroCameraAnim { get; set; }

        public string LastSelectedIntroCameraAnimation { get; set; }

        public bool EnableIntroCameraAnim { get; set; }

        public bool EnableOverwriteCameraAnimData { get; set; }

        public float YawAngleStart { get; set; }

        public float DistanceStart { get; set; }

        public TransformValue TargetOffsetStart { get; set; }

        public float PitchAngleStart { get; set; }

        public Dictionary<object, object> LevelParameters { get; set; }
    }
}
