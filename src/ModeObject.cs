/*
 * Serializable data pairing a game mode and an ObserverCollider with an app ID; the one-argument
 * constructor sets mode to -1.
 */
using UnityEngine;

[System.Serializable]
public class ModeObject
{
    public GameMode mode;
    public ObserverCollider collider;
    public string appID;

    public ModeObject()
    {
    }

    public ModeObject(string appID) : this((GameMode)(-1), appID)
    {
    }

    public ModeObject(GameMode mode, string appID)
    {
        this.mode = mode;
        this.appID = appID;
    }
}
