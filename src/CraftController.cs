/*
 * Crafts an item from the inventory's wood (13), rope (14) and metal (12) stacks, using the recipe
 * costs stored on database.items[id]. MakingButt first runs Making, which scans every inventory
 * slot. Making records which slots hold each material, totals the amounts, sets the three
 * enough-flags and, when all pass, lowers the inventory counters. AddItem then drains the recorded
 * stacks slot by slot and adds the crafted item in the database's amount. The index lists, need
 * values and flags are shared fields, so Making must run immediately before AddItem.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public partial class CraftController : MonoBehaviour {
	private ItemDatabase database;
	private InventoryController inventory;

	public List<int> slotUsles = new List<int> (){ };
	public List<int> woodIds = new List<int> ();
	public List<int> ropeIds = new List<int> ();
	public List<int> metallIds = new List<int> ();

	private float time = 3.0f;

	private int woodCount;
	private int ropeCount;
	private int metallCount;

	private int woodNeed;
	private int ropeNeed;
	private int metallNeed;

	private bool woodEx;
	private bool ropeEx;
	private bool metallEx;

	private int woodId;
	private int ropeId;
	private int metallId;

	// Use this for initialization
	void Start () {
		database = GetComponent<ItemDatabase> ();
		inventory = GameObject.FindGameObjectWithTag ("Inventory").GetComponent<InventoryController> ();
	}

	public void MakingButt(int id){
		Making (id);
		// If any material falls short, AddItem is never called, so no stack is touched. The index
		// lists stay filled until the next Making clears them.
		if (woodEx && metallEx && ropeEx) {
			AddItem (id);
		}
	}

	public void MakingRope(){
		// The two grass are removed before the rope recipe (id 14) is checked by MakingButt.
		if (inventory.grassCount >= 2) {
			inventory.DropItem (11, 2);
			inventory.grassCount -= 2;
			MakingButt (14);
		}
	}

	private void Making(int id){
		// database.items is indexed directly by the crafted id, so id must be a valid list
		// position.
		woodNeed = database.items [id].wood;
		ropeNeed = database.items [id].rope;
		metallNeed = database.items [id].metall;
		woodIds.Clear ();
		ropeIds.Clear ();
		metallIds.Clear ();
		woodCount = 0;
		ropeCount = 0;
		metallCount = 0;
		for (int i = 0; i < inventory.Items.Count; i++) {
			if (inventory.Items [i].itemId == 13) {
				woodIds.Add (i);
				woodCount += inventory.Items [i].itemValue;
			}
			if (inventory.Items [i].itemId == 14) {
				ropeIds.Add (i);
				ropeCount += inventory.Items [i].itemValue;
			}
			if (inventory.Items [i].itemId == 12) {
				metallIds.Add (i);
				metallCount += inventory.Items [i].itemValue;
			}
		}
		// Example: the recipe needs 4 wood and two slots hold 3 and 2 wood. woodCount becomes 5,
		// so woodEx is true.
		woodEx = woodCount >= woodNeed;
		ropeEx = ropeCount >= ropeNeed;
		metallEx = metallCount >= metallNeed;
		// Only the summary counters change here. The actual stacks are reduced later in AddItem.
		if (woodEx && ropeEx && metallEx) {
			inventory.woodCount -= woodNeed;
			inventory.ropeCount -= ropeNeed;
			inventory.metallCount -= metallNeed;
		}
	}

	private void AddItem(int id){
		// Logs the three need values and flags to the console before anything is consumed.
		print ("(Need)" + woodNeed + "w  " + metallNeed + "m  " + ropeNeed + "  s");
		print ("(EX)" + woodEx + "w  " + metallEx + "m  " + ropeEx + "  s");
		if (woodEx && metallEx && ropeEx) {
			for (int i = 0; i < woodIds.Count; i++) {
				// Stacks are drained in slot order. Example with 4 wood needed and slots holding 3
				// and 2: the first slot is emptied and the need drops to 1, then the second slot
				// falls to 1 and the need reaches 0. The woodNeed != 0 check keeps later stacks
				// from being touched once the need is met.
				if (woodNeed >= inventory.Items [woodIds [i]].itemValue) {
					woodNeed -= inventory.Items [woodIds [i]].itemValue;
					inventory.Items [woodIds [i]] = new Item ();
					inventory.Slots [woodIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
				} else {
					if (woodNeed != 0) {
						int nn = woodNeed;
						woodNeed = 0;
						inventory.Items [woodIds [i]].itemValue -= nn;
						if (inventory.Items [woodIds [i]].itemValue <= 0) {
							inventory.Items [woodIds [i]] = new Item ();
						}
						inventory.Slots [woodIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
					}
				}
			}
			for (int i = 0; i < ropeIds.Count; i++) {
				if (ropeNeed >= inventory.Items [ropeIds [i]].itemValue) {
					ropeNeed -= inventory.Items [ropeIds [i]].itemValue;
					inventory.Items [ropeIds [i]] = new Item ();
					inventory.Slots [ropeIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
				} else {
					if (ropeNeed != 0) {
						int nn = ropeNeed;
						ropeNeed = 0;
						inventory.Items [ropeIds [i]].itemValue -= nn;
						if (inventory.Items [ropeIds [i]].itemValue <= 0) {
							inventory.Items [ropeIds [i]] = new Item ();
						}
						inventory.Slots [ropeIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
					}
				}
			}
			for (int i = 0; i < metallIds.Count; i++) {
				if (metallNeed >= inventory.Items [metallIds [i]].itemValue) {
					metallNeed -= inventory.Items [metallIds [i]].itemValue;
					inventory.Items [metallIds [i]] = new Item ();
					inventory.Slots [metallIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
				} else {
					if (metallNeed != 0) {
						int nn = metallNeed;
						metallNeed = 0;
						inventory.Items [metallIds [i]].itemValue -= nn;
						if (inventory.Items [metallIds [i]].itemValue <= 0) {
							inventory.Items [metallIds [i]] = new Item ();
						}
						inventory.Slots [metallIds [i]].GetComponent<SlotController> ().UpdateSlot (inventory);
					}
				}
			}
			// The crafted item is added only after all three materials are consumed, in the amount
			// given by the database entry's itemValue.
			inventory.AddItem (id, database.items [id].itemValue);
		}
		// Clearing the lists and flags means a later call cannot reuse this craft's slot indexes.
		woodIds.Clear ();
		metallIds.Clear ();
		ropeIds.Clear ();
		woodEx = false;
		metallEx = false;
		ropeEx = false;
	}
}
