/*
 * Filled by LevelScoreDataManager.LoadModeScores: a level's state, stars, best score and time.
 */
namespace ParkingGame.Scoring
{
    public class LevelScoreData
    {
        public LevelState LevelState { get; set; }

        public int StarCount { get; set; }

        public int ScoreBest { get; set; }

        public float TimeBest { get; set; }
    }
}
