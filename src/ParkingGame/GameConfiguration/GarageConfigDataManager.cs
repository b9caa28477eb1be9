/*
 * Lazily creates one GarageConfigDataManager on the first read of Instance. It holds a single
 * GarageConfig, so every caller shares the same chosen vehicle and change event.
 */
namespace ParkingGame.GameConfiguration
{
    public class GarageConfigDataManager
    {
        private static GarageConfigDataManager instance;

        private GarageConfigDataManager()
        {
            Config = new GarageConfig();
        }

        public static GarageConfigDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GarageConfigDataManager();
                }
                return instance;
            }
        }

        public GarageConfig Config { get; private set; }
    }
}
