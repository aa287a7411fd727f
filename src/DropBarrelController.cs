/*
 * A floating loot object carrying one Item, which goes to the inventory when AddItem is called on
 * it. When coco is set, Awake replaces the item with database entry 31. After 30 seconds the
 * collider is disabled. Below a height of -0.5 the object sinks through as a trigger, and below
 * -15 it is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropBarrelController : MonoBehaviour {
	public Item item;
	public bool coco;

	public GameObject splash;

	private InventoryController inventory;
	private Collider _col;

	void Update(){
		if (transform.position.y < -0.5f) {
			// The splash spawns only on the first frame below -0.5, because isTrigger is set right
			// after and the check then fails.
			if (!_col.isTrigger) {
				Instantiate (splash, transform.position + transform.forward + Vector3.up / 2, splash.transform.rotation);
			}
			_col.isTrigger = true;
			if (transform.position.y < -15f) {
				Destroy (gameObject);
			}
		}
	}

	void Awake(){
		if (coco) {
			item = GameObject.FindGameObjectWithTag ("GameController").GetComponent<ItemDatabase>().items [31];
		}
	}

	// Use this for initialization
	IEnumerator Start () {
		_col = GetComponent<Collider>();
		inventory = GameObject.FindGameObjectWithTag ("Inventory").GetComponent<InventoryController> ();
		// Start runs as a coroutine: after waiting 30 seconds it disables the collider.
		yield return new WaitForSeconds (30);
		GetComponent<Collider> ().enabled = false;
	}
	
	public void AddItem() {
		inventory.AddItem (item.itemId, item.itemValue);
		Destroy (gameObject);
	}
}
