/*
 * Shows Items[slotNumber] as one inventory slot and lets the player drag, drop and use it.
 * UpdateSlot mirrors the item into the icon, count text and PlayerPrefs keys, so it must run after
 * any change to that Items entry. Dragging empties the source slot into InventoryController's drag
 * state; dropping places the item there and swaps it with any item already in the target. Hotbar
 * slots are numbers 0 to 4.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SlotController : MonoBehaviour, IDragHandler, IDropHandler {

    /// <summary>
    /// Holds the Items entry as of the last UpdateSlot; OnDrop and Select read this field.
    /// </summary>
    public Item item;
    public int slotNumber;
    public Text itemValue;
    public Image itemIcon;
    private InventoryController inv;
    // Use this for initialization
    void Start () {
        inv = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryController>();
        if (slotNumber < 5) GetComponent<Button>().enabled = true;
    }

    public void UpdateSlot(InventoryController inventory)
    {
        item = inventory.Items[slotNumber];
        // A slot counts as filled only with a type other than None and a positive amount; e.g.
        // food eaten down to 0 goes to the else branch and is cleared.
        if (inventory.Items[slotNumber].itemType != Item.ItemType.None && inventory.Items[slotNumber].itemValue > 0)
        {
            itemIcon.enabled = true;
            itemIcon.sprite = inventory.Items[slotNumber].itemIcon;
            PlayerPrefs.SetInt("S_" + slotNumber + "id_", item.itemId);
            PlayerPrefs.SetInt("S_" + slotNumber + "v_", item.itemValue);
            // Tools and drinks never show a count.
            if (inventory.Items[slotNumber].itemType != Item.ItemType.MainHand && inventory.Items[slotNumber].itemType != Item.ItemType.Drink)
            {
                itemValue.enabled = true;
                itemValue.text = inventory.Items[slotNumber].itemValue.ToString();
            }
            else itemValue.enabled = false;
        }
        else
        {
            // Resets the entry to an empty Item and deletes its save keys so that the reload skips
            // it.
            inventory.Items[slotNumber] = new Item();
            PlayerPrefs.DeleteKey("S_" + slotNumber + "id_");
            PlayerPrefs.DeleteKey("S_" + slotNumber + "v_");
            itemIcon.enabled = false;
            itemValue.enabled = false;
        }
    }


    public void OnDrag(PointerEventData data)
    {
        // OnDrag fires on every pointer move; after the first call the slot is empty, itemName is
        // null, and later calls do nothing. Dragging is blocked while the player is choosing a
        // hand item.
        if (inv.Items[slotNumber].itemName != null && inv.player.selectRightItemProcess == false && inv.player.selectLeftItemProcess == false)
        {
            inv.ShowDragItem(inv.Items[slotNumber], slotNumber);
            inv.slot_FromID = slotNumber;
            inv.Items[slotNumber] = new Item();
            inv.Slots[slotNumber].GetComponent<Button>().enabled = false;
            UpdateSlot(inv);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inv.draggingItem)
        {
            // Swap: the target's item goes back to the source slot, and a MainHand item leaving
            // the target is dropped from the hand.
            if (item.itemType != Item.ItemType.None)
            {
                inv.Items[inv.slot_FromID] = inv.Items[slotNumber];
                if(inv.Items[slotNumber].itemType == Item.ItemType.MainHand)
                {
                    inv.DropHands(inv.Items[slotNumber].itemId);
                }
                inv.Items[slotNumber] = inv.dragItem;
                inv.CloseDraggerItem();
                inv.Slots[inv.slot_FromID].GetComponent<SlotController>().UpdateSlot(inv);
                UpdateSlot(inv);
            }
            else
            {
                inv.Items[slotNumber] = inv.dragItem;
                inv.CloseDraggerItem();
                UpdateSlot(inv);
            }
            // A drag that started in the hotbar re-enables that slot's button, and moving the item
            // into the backpack (slot 5 or above) drops it from the hand.
            if (inv.slot_FromID < 5)
            {
                inv.Slots[inv.slot_FromID].GetComponent<Button>().enabled = true;
                if (slotNumber > 4) inv.DropHands(inv.dragItem.itemId);
            }
        }
    }
    public void Select()
    {
        if (item.itemType != Item.ItemType.None)
        {
            if(item.itemType == Item.ItemType.MainHand || item.itemType == Item.ItemType.OffHand || item.itemType == Item.ItemType.TwoHand)
            {
                inv.EquipItem(slotNumber);
            }
            else if(item.itemType == Item.ItemType.Build)
            {
                inv.Build(slotNumber);
            }
            else if(item.itemId == 29)
            {
                // Drinkable water is replaced by the empty Tincan catalog entry (index 21) before
                // the restore, so the can is kept.
                inv.Items[slotNumber] = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>().items[21];
                inv.Restore(item.itemId);
                UpdateSlot(inv);
            }
            else if(item.itemType == Item.ItemType.Food || item.itemType == Item.ItemType.Drink)
            {
                // Salt water (28) cannot be consumed.
                if(item.itemId != 28)
                {
                    inv.Restore(item.itemId);
                    // Eating lowers the stack by one; at 0, UpdateSlot clears the slot.
                    item.itemValue -= 1;
                    UpdateSlot(inv);
                }
            }
        }
    }
    /// <summary>
    /// Puts the dragged item back in its source slot; the slot display and the drag state are left
    /// to the caller.
    /// </summary>
    public void MoveBack()
    {
        inv.Items[inv.slot_FromID] = inv.dragItem;
    }
}
