/// <summary>
/// The game's modes. Parking is the mode that the shipped config plays; Template is the mode of
/// level templates.
/// </summary>
public enum GameMode
{
    Parking,
    Template
}
