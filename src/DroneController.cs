/*
 * Holds the drone's boost flag, which SetBoost sets and Status reads.
 */
using UnityEngine;

public class DroneController : MonoBehaviour
{
    public bool boost;

    public void SetBoost(bool value)
    {
        boost = value;
    }
}
