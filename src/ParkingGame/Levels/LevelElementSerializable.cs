/*
 * Plain data carrier pairing an element's transform with its free-form parameter dictionary; the
 * constructor fills both, so neither starts null.
 */
using System.Collections.Generic;

namespace ParkingGame.Levels
{
    public class LevelElementSerializable
    {
        public LevelElementSerializable()
        {
            TransformValue = new TransformValue();
            ElementParameters = new Dictionary<object, object>();
        }

        public TransformValue TransformValue { get; set; }

        public Dictionary<object, object> ElementParameters { get; set; }
    }
}
