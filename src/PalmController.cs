/*
 * Each hit subtracts health, adds one item 13 and sometimes spawns a coconut four units above the
 * palm; once health is zero or less, it adds item 30 and notifies the parent StationController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PalmController : MonoBehaviour
{
    public GameObject coco;
    private InventoryController inventory;
    /// <summary>
    /// Starting at 100, four hits of 25 bring it to 0 and trigger the final reward.
    /// </summary>
    private float currHp = 100;
    // Use this for initialization
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryController>();
        }
    }
    public void OnGetDmg(float dmg)
    {
        currHp -= dmg;
        inventory.AddItem(13, 1);
        // The integer Range(0, 4) returns 0 to 3, and only 3 passes, so the chance is one in four.
        if (Random.Range(0, 4) > 2)
        {
            Instantiate(coco, transform.position + Vector3.up * 4, coco.transform.rotation);
        }
        if (currHp <= 0)
        {
            currHp = 100;
            inventory.AddItem(30, 1);
            GetComponentInParent<StationController>().OnGetItem();
        }
    }
}
