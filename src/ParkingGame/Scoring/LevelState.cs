namespace ParkingGame.Scoring
{
    /// <summary>
    /// The values index MissionButton.stateParent.
    /// </summary>
    public enum LevelState
    {
        Locked,
        notStarted,
        Started
    }
}
