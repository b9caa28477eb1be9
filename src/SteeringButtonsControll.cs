using System;
using UnityEngine;

/// <summary>
/// The saved steering layout: which hand steers and which control type. The Set events report the
/// saved choice each frame while anything is subscribed to them, so scripts that subscribe on any
/// visit of a scene get it; the Changed events report each change.
/// </summary>
public class SteeringButtonsControll : MonoBehaviourSingleton<SteeringButtonsControll>
{
    public event Action<SteeringHand> SteeringHandSet;
    public event Action<int> SteeringTypeSet;
    public event Action<SteeringHand> SteeringHandChanged;
    public event Action<int> SteeringTypeChanged;

    void Update()
    {
        if (SteeringHandSet != null)
        {
            SteeringHandSet((SteeringHand)PlayerPrefs.GetInt("SteeringHand", (int)SteeringHand.Right));
        }
        if (SteeringTypeSet != null)
        {
            SteeringTypeSet(PlayerPrefs.GetInt("SteeringType", 0));
        }
    }

    public void SetSteeringHand(SteeringHand hand)
    {
        PlayerPrefs.SetInt("SteeringHand", (int)hand);
        if (SteeringHandChanged != null)
        {
            SteeringHandChanged(hand);
        }
    }

    public void SetSteeringType(int type)
    {
        PlayerPrefs.SetInt("SteeringType", type);
        if (SteeringTypeChanged != null)
        {
            SteeringTypeChanged(type);
        }
    }
}
