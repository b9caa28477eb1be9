/// <summary>
/// Which hand steers, saved by SteeringButtonsControll as int: Left 0, Right 1.
/// </summary>
public enum SteeringHand
{
    Left,
    Right
}
