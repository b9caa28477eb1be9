namespace ParkingGame
{
    /// <summary>
    /// A button of a level list.
    /// </summary>
    public interface ILevelButton
    {
        string LevelName { get; set; }
    }
}
