using UnityEngine;

public class DroneNetworkManager : MonoBehaviour
{
    public GameObject playerObject;
    public DroneController controller;

    // The given drone model becomes the player, steered through its own controller.
    public void CreatePlayerObject(GameObject model)
    {
        playerObject = model;
        controller = model.GetComponent<DroneController>();
    }
}
