/*
 * A floating pickup that drifts along a fixed local direction at a random speed while its child
 * body bobs, and turns into inventory items or a bonus when AddItem is called. lootItemId picks
 * the content: 0, 2 and 3 give catalog entries 13, 11 and 12, 1 gives mixed loot, and 4 calls the
 * canvas bonus handler. The object destroys itself once collected or once it passes z 50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupController : MonoBehaviour
{
    public Item item;
    public float speedWave;
    public int lootItemId;
    public Vector3 waveVector;
    private bool bonus;


    public float speed;
    private Vector3 myForrward;
    private InventoryController inventory;
    private ItemDatabase database;
    private Transform body;
    private CanvasController ctroller;
    // Use this for initialization
    void Start()
    {
        inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryController>();
        database = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>();
        ctroller = inventory.GetComponentInParent<CanvasController>();
        // The float overload of Random.Range can return any value from 0.3 to 0.7.
        speed = Random.Range(0.3f, 0.7f);
        if (lootItemId == 0)
        {
            item = database.items[13];
            myForrward = Vector3.forward;
        }
        if (lootItemId == 1)
        {
            myForrward = Vector3.up;
        }
        if (lootItemId == 2)
        {
            item = database.items[11];
            myForrward = Vector3.forward;
        }
        if (lootItemId == 3)
        {
            item = database.items[12];
            myForrward = Vector3.forward;
        }
        if (lootItemId == 4)
        {
            bonus = true;
            myForrward = Vector3.up;
        }
        body = transform.GetChild(0);
        body.localPosition = Random.insideUnitSphere * 0.01f;
        StartCoroutine(Waver());
    }

    // Update is called once per frame
    void Update()
    {
        // Translate moves in local space, so the direction follows the object's rotation.
        transform.Translate(myForrward * Time.deltaTime * speed);
        if (transform.position.z > 50)
        {
            Destroy(gameObject);
        }
    }

    public void AddItem()
    {
        if (!bonus)
        {
            if (lootItemId == 1)
            {
                // The integer Random.Range excludes its upper bound: iter is 2 or 3 and
                // randFoodIter is 2 to 5, giving a 1 in 4 chance each of potatoes (4) or palm
                // seeds (2).
                int iter = Random.Range(2, 4);
                int randFoodIter = Random.Range(2, 6);
                if(randFoodIter == 4)
                {
                    inventory.AddItem(26, Random.Range(1, 3));
                }
                if (randFoodIter == 2)
                {
                    inventory.AddItem(30, Random.Range(1, 3));
                }
                for (int i = 0; i < iter; i++)
                {
                    // Each draw gives id 11, 12 or 13 with an amount of 1 or 2, so this loot never
                    // yields rope (14).
                    inventory.AddItem(Random.Range(11,14), Random.Range(1,3));
                }
            }
            else
            {
                // Uses the catalog entry's own itemValue, which is 1 for every entry.
                inventory.AddItem(item.itemId, item.itemValue);
            }
        }
        else
        {
            ctroller.OnBonusBarrel();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// MoveTowards lands exactly on its target, so each loop ends; the coroutine then starts a
    /// fresh copy of itself to keep bobbing.
    /// </summary>
    IEnumerator Waver()
    {
        while (body.localPosition != waveVector)
        {
            body.localPosition = Vector3.MoveTowards(body.localPosition, waveVector, Time.deltaTime * speedWave);
            yield return null;
        }
        while (body.localPosition != -waveVector)
        {
            body.localPosition = Vector3.MoveTowards(body.localPosition, -waveVector, Time.deltaTime * speedWave);
            yield return null;
        }
            StartCoroutine(Waver());
    }
}
