/*
 * Handles an inventory item dropped outside any slot. It either sends the item back to the slot it
 * was dragged from, or throws it in front of the player as a new barrel that carries the item.
 * When the item is thrown, the matching resource counter on the inventory is lowered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BackgroundSlot : MonoBehaviour, IDropHandler {
	public InventoryController inventory;

	public Transform player;
	public GameObject dropBarrel;

	public void OnDrop(PointerEventData eventData){
		if (inventory.draggingItem) {
			// While the player's selectRightItemProcess flag is set, or the hook reports it is on
			// water, nothing is thrown and the dragged item returns to its source slot.
			if (player.GetComponent<PlayerController> ().selectRightItemProcess || player.GetComponent<PlayerController> ().selectRightItemProcess || player.GetComponent<PlayerController>().hook.GetComponent<HookController>().onwater) {
				inventory.Slots [inventory.slot_FromID].MoveBack ();
				inventory.Slots [inventory.slot_FromID].UpdateSlot (inventory);
			} else {
				inventory.DropHands (inventory.dragItem.itemId);
				Quaternion rot = Quaternion.Euler(dropBarrel.transform.eulerAngles + player.eulerAngles);
				// The barrel spawns one unit up, 0.9 units forward and 0.75 units left of the
				// player. Its rotation is the prefab's Euler angles plus the player's, and an
				// impulse of 5 along the player's forward pushes it away.
				GameObject barrel = Instantiate (dropBarrel, player.position + Vector3.up + player.forward * 0.9f - player.right * 0.75f, rot);
				barrel.GetComponent<DropBarrelController> ().item = inventory.dragItem;
				barrel.GetComponent<Rigidbody> ().AddForce (player.forward * 5, ForceMode.Impulse);
				// Ids 13, 11, 12 and 14 are tallied in woodCount, grassCount, metallCount and
				// ropeCount. The whole dragged stack value is subtracted, so throwing 4 wood
				// lowers woodCount by 4.
				if(inventory.dragItem.itemId == 13){
					inventory.woodCount -= inventory.dragItem.itemValue; 
				}

				if(inventory.dragItem.itemId == 11){
					inventory.grassCount -= inventory.dragItem.itemValue; 
				}

				if(inventory.dragItem.itemId == 12){
					inventory.metallCount -= inventory.dragItem.itemValue; 
				}

				if(inventory.dragItem.itemId == 14){
					inventory.ropeCount -= inventory.dragItem.itemValue; 
				}
			}
			// Runs after both branches, so the drag always ends and the source slot's Button
			// becomes clickable again.
			inventory.CloseDraggerItem ();
			inventory.Slots [inventory.slot_FromID].GetComponent<Button> ().enabled = true;
		}
	}
}
