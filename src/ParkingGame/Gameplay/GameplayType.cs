/*
 * An enum of gameplay kinds; Parking is its only value.
 */
namespace ParkingGame.Gameplay
{
    public enum GameplayType
    {
        Parking
    }
}
