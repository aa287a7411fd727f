/*
 * Handles a fishing rod's bobber. OnFishing spawns it at spawnBobber, throws it forward from the
 * player and gives it a link back to this rod, and while fishing Update draws a line from the rod
 * tip to it. GetFish destroys it and adds one item 22 to the inventory if catchFish is set.
 */
using UnityEngine;

public class RodController : MonoBehaviour
{
    public float force;
    public Transform spawnBobber;
    public GameObject bobberPrefab;
    public InventoryController inventory;

    GameObject bober;

    public bool fishing;
    public bool catchFish;


    private void Start()
    {
        
    }
    void Update()
    {
        // Setting fishing only after the bobber exists keeps this from reading a missing bobber.
        if (fishing)
        {
            bober.GetComponent<LineRenderer>().SetPosition(0, spawnBobber.position);
            bober.GetComponent<LineRenderer>().SetPosition(1, bober.transform.position);
        }
    }

    public void OnFishing()
    {
        bober = Instantiate(bobberPrefab, spawnBobber.position, bobberPrefab.transform.rotation);
        bober.GetComponent<Rigidbody>().AddForce(GetComponentInParent<PlayerController>().transform.forward * force,ForceMode.Impulse);
        bober.GetComponent<BobberController>().rod = this;
        fishing = true;
    }

    public void GetFish()
    {

        Destroy(bober);
        fishing = false;

        // catchFish is cleared after paying out, so each catch adds the item once.
        if (catchFish)
        {
            inventory.AddItem(22,1);
            catchFish = false;
        }
    }
}
