/*
 * Halts pickups entering this trigger by zeroing their PickupController speed; other colliders are
 * ignored.
 */
using UnityEngine;

public class NetController : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Pickup") && other.GetComponent<PickupController>())
        {
            other.GetComponent<PickupController>().speed = 0;
        }
    }
}
