/*
 * Writes in-play distance, speed and gear to their labels, and Awake publishes the Instance.
 * Distance gets a metre suffix, so 20 gives "20 m", and speed is rounded to a whole number.
 */
using UnityEngine;

public class GameUIController : MonoBehaviour
{
    public static GameUIController Instance;

    public UILabel distanceLabel;
    public UILabel speedLabel;
    public UILabel gearLabel;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateDistanceLabel(int distance)
    {
        distanceLabel.text = distance + " m";
    }

    public void UpdateSpeedometer(float speed)
    {
        speedLabel.text = speed.ToString("0");
    }

    public void UpdateGearLabel(int gear, float speed)
    {
        // A negative speed is reverse, whatever the simulated gear.
        gearLabel.text = speed < 0 ? "R" : gear.ToString();
    }
}
