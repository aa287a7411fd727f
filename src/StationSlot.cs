/*
 * A panel slot that takes inventory drops for the station it is bound to and gives the station's
 * item back on request. When a drag ends over it, OnDrop checks the dragged id against the single
 * input the station type accepts, takes one unit from the source stack, returns any item already
 * in the slot and passes the new one to StationController.OnDropItem. A rejected item is moved
 * back to its source slot. OnGetItem returns the held item and tells the station to clear itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StationSlot : MonoBehaviour, IDropHandler {
    public Item item;
    public StationController currStation;

    public Image icon;
    public Text nameStation,informationText;

    InventoryController inv;

	void Start () {
        // The inventory is looked up by tag once, so it must exist when this slot starts.
        inv = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryController>();
	}

    public void UpdateSlot()
    {
        // An item of type None marks the slot as empty, and the icon is hidden for it.
        if (item.itemType != Item.ItemType.None)
        {
            icon.enabled = true;
            icon.sprite = item.itemIcon;
        }
        else
        {
            icon.enabled = false;
        }
    }

    public void OnGetItem()
    {
        if (item.itemType != Item.ItemType.None)
        {
            // A crop plot that has finished growing gives two of its item; every other case gives
            // one.
            if (currStation.finishGrowth && currStation.cropplot)
            {
                inv.AddItem(item.itemId, 2);
            }
            else
            {
                inv.AddItem(item.itemId, 1);
            }

            item = new Item();
            UpdateSlot();

            // The Buttons on the first five inventory slots are re-enabled after a pickup.
            for (int i = 0; i < 5; i++)
            {
                inv.Slots[i].GetComponent<Button>().enabled = true;
            }

            currStation.OnGetItem();
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inv.draggingItem) {
            if (currStation.cookingStation)
            {
                if (inv.dragItem.itemId == 22 || inv.dragItem.itemId == 26 || inv.dragItem.itemId == 24)
                {
                    // For a stack above one, the dragged item is written back to its source slot
                    // with one unit less, so exactly one unit moves to the station.
                    if (inv.dragItem.itemValue > 1)
                    {
                        inv.Items[inv.slot_FromID] = inv.dragItem;
                        inv.Items[inv.slot_FromID].itemValue--;
                        inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                    }

                    // Any item already here goes back to the inventory as one unit, and the
                    // station is cleared before the new item is dropped.
                    if (item.itemType != Item.ItemType.None)
                    {
                        inv.AddItem(item.itemId, 1);
                        currStation.OnGetItem();
                    }

                    item = inv.dragItem;
                    currStation.OnDropItem(item);
                    UpdateSlot();
                }
                else
                {
                    // A wrong item is returned to the slot it was dragged from.
                    inv.Slots[inv.slot_FromID].MoveBack();
                    inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                }
            }
            else if (currStation.waterPurifer)
            {
                if (inv.dragItem.itemId == 28)
                {
                    if (inv.dragItem.itemValue > 1)
                    {
                        inv.Items[inv.slot_FromID] = inv.dragItem;
                        inv.Items[inv.slot_FromID].itemValue--;
                        inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                    }

                    if (item.itemType != Item.ItemType.None)
                    {
                        inv.AddItem(item.itemId, 1);
                        currStation.OnGetItem();
                    }

                    item = inv.dragItem;
                    currStation.OnDropItem(item);
                    UpdateSlot();
                }
                else
                {
                    inv.Slots[inv.slot_FromID].MoveBack();
                    inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                }
            }
            else if (currStation.cropplot){
                if (inv.dragItem.itemId == 26)
                {
                    if (inv.dragItem.itemValue > 1)
                    {
                        inv.Items[inv.slot_FromID] = inv.dragItem;
                        inv.Items[inv.slot_FromID].itemValue--;
                        inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                    }

                    if (item.itemType != Item.ItemType.None)
                    {
                        inv.AddItem(item.itemId, 1);
                        currStation.OnGetItem();
                    }

                    item = inv.dragItem;
                    currStation.OnDropItem(item);
                    UpdateSlot();
                }
                else
                {
                    inv.Slots[inv.slot_FromID].MoveBack();
                    inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                }
            }
            else if (currStation.treeCropplot)
            {
                if (inv.dragItem.itemId == 30)
                {
                    if (inv.dragItem.itemValue > 1)
                    {
                        inv.Items[inv.slot_FromID] = inv.dragItem;
                        inv.Items[inv.slot_FromID].itemValue--;
                        inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                    }

                    if (item.itemType != Item.ItemType.None)
                    {
                        inv.AddItem(item.itemId, 1);
                    }

                    // For the tree plot, the dragged item goes straight to the station, and this
                    // slot's own item is left unchanged.
                    currStation.OnDropItem(inv.dragItem);
                    UpdateSlot();
                }
                else
                {
                    inv.Slots[inv.slot_FromID].MoveBack();
                    inv.Slots[inv.slot_FromID].UpdateSlot(inv);
                }
            }
   
            // Only a source slot below index 5 gets its Button re-enabled before the drag is
            // closed.
            if (inv.slot_FromID < 5) inv.Slots[inv.slot_FromID].GetComponent<Button>().enabled = true;
            inv.CloseDraggerItem();
        }
    }
}
