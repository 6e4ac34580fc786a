// Stand-in for the vehicle physics package (EVP), physics that is not rebuilt here: the speed is what
// the physics gives, set from outside.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float speed;

        // Puts the vehicle upright, keeping its heading, and stops it.
        public void ResetVehicle()
        {
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            speed = 0;
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public int simulatedGear;
    }
}
