/*
 * A single slot in an open chest's UI. It shows one Item, saves that item under the bound chest's
 * PlayerPrefs keys, swaps it with the dragged inventory item on drop, and moves its stack into the
 * inventory when clicked. currChest must be assigned before UpdateSlot runs, because every save
 * key uses that chest's BuildingController id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChestSlotController : MonoBehaviour, IDropHandler {

	public Item item;
	public int slotNumber;
	public Text itemValue;
	public Image itemIcon;
	public ChestController currChest;
	private InventoryController inv;

	// Use this for initialization
	void Start () {
		inv = GameObject.FindGameObjectWithTag ("Inventory").GetComponent<InventoryController> ();
	}

	public void UpdateSlot(Item chestItem){
		item = chestItem;
		// A slot of type None, or with a value of zero or less, hides its icon and count and
		// deletes its saved keys. Otherwise both keys are rewritten each time the slot updates.
		if (item.itemType != Item.ItemType.None && item.itemValue > 0) {
			itemIcon.enabled = true;
			itemIcon.sprite = item.itemIcon;
			PlayerPrefs.SetInt ("Ch_" + currChest.GetComponent<BuildingController> ().id + "S_" + slotNumber + "id_", item.itemId);
			PlayerPrefs.SetInt ("Ch_" + currChest.GetComponent<BuildingController> ().id + "S_" + slotNumber + "v_", item.itemValue);

			// MainHand and Drink items show an icon but no count text.
			if (item.itemType != Item.ItemType.MainHand && item.itemType != Item.ItemType.Drink) {
				itemValue.enabled = true;
				itemValue.text = item.itemValue.ToString ();
			} else {
				itemValue.enabled = false;
			}
		} else {
			itemValue.enabled = false;
			itemIcon.enabled = false;
			PlayerPrefs.DeleteKey ("Ch_" + currChest.GetComponent<BuildingController> ().id + "S_" + slotNumber + "id_");
			PlayerPrefs.DeleteKey ("Ch_" + currChest.GetComponent<BuildingController> ().id + "S_" + slotNumber + "v_");
		}
	}

	public void OnDrop(PointerEventData eventData){
		if (inv.draggingItem) {
			// The item leaving the chest is added to the inventory counters, and the dragged item
			// entering the chest is subtracted. Example: the chest slot holds 5 wood (13) and 3
			// rope (14) is dropped on it, so woodCount rises by 5 and ropeCount falls by 3.
			if (item.itemId == 11) inv.grassCount += item.itemValue;
			if (item.itemId == 13) inv.woodCount += item.itemValue;
			if (item.itemId == 12) inv.metallCount += item.itemValue;
			if (item.itemId == 14) inv.ropeCount += item.itemValue;
			if (inv.dragItem.itemId == 11) inv.grassCount -= inv.dragItem.itemValue;
			if (inv.dragItem.itemId == 13) inv.woodCount -= inv.dragItem.itemValue;
			if (inv.dragItem.itemId == 12) inv.metallCount -= inv.dragItem.itemValue;
			if (inv.dragItem.itemId == 14) inv.ropeCount -= inv.dragItem.itemValue;
			// If this slot is occupied, the two items swap, and the chest's item goes into the
			// inventory slot the drag started from. If it is empty, the chest simply takes the
			// dragged item.
			if (item.itemType != Item.ItemType.None) {
				inv.Items [inv.slot_FromID] = item;
				currChest.items [slotNumber] = inv.dragItem;
				inv.CloseDraggerItem ();
				inv.Slots [inv.slot_FromID].GetComponent<SlotController> ().UpdateSlot (inv);
				UpdateSlot (inv.dragItem);
			} else {
				currChest.items [slotNumber] = inv.dragItem;
				inv.CloseDraggerItem ();
				UpdateSlot (inv.dragItem);
			}
			// Indexes below 5 also get their Button re-enabled and DropHands called with the
			// dragged item's id. Higher indexes skip both steps.
			if (inv.slot_FromID < 5) {
				inv.Slots [inv.slot_FromID].GetComponent<Button> ().enabled = true;
				inv.DropHands (inv.dragItem.itemId);
			}
		}
	}

	public void OnGetItem(){
		// The whole stack is handed to inventory.AddItem. A fresh Item then replaces it in both
		// the UI slot and the chest list, and UpdateSlot decides from that Item whether the save
		// keys are removed.
		if (item.itemType != Item.ItemType.None) {
			inv.AddItem (item.itemId, item.itemValue);
			item = new Item ();
			UpdateSlot (item);
			currChest.items [slotNumber] = item;
		}
	}
}
