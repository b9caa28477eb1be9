/// <summary>
/// Three difficulty levels, in the order Baby, Normal, Hard.
/// </summary>
public enum GameDifficulty
{
    Baby,
    Normal,
    Hard
}
