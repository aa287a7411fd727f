/*
 * Adds ten units each of items 11, 12, 13 and 14 to the inventory, three times over, so each id
 * gets 30 units. It then destroys its own GameObject, so one object grants this once.
 */
using UnityEngine;

public class ChestInventoryController : MonoBehaviour {

	InventoryController inventory;

	// Use this for initialization
	void Start () {
		inventory = GameObject.FindGameObjectWithTag ("Inventory").GetComponent<InventoryController> ();
	}
	
	public void AddItem() {
		inventory.AddItem (11, 10);
		inventory.AddItem (12, 10);
		inventory.AddItem (13, 10);
		inventory.AddItem (14, 10);

		inventory.AddItem (11, 10);
		inventory.AddItem (12, 10);
		inventory.AddItem (13, 10);
		inventory.AddItem (14, 10);

		inventory.AddItem (11, 10);
		inventory.AddItem (12, 10);
		inventory.AddItem (13, 10);
		inventory.AddItem (14, 10);

		Destroy (gameObject);
	}
}
