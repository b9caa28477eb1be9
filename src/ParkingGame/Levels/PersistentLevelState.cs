/*
 * Serializable wrapper for a list of per-object states; the list starts null.
 */
using System.Collections.Generic;

namespace ParkingGame.Levels
{
    [System.Serializable]
    public class PersistentLevelState
    {
        public PersistentLevelState()
        {
        }

        public List<PersistentObjectState> ObjectsState { get; set; }
    }
}
