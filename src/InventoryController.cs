/*
 * Keeps the player's 20-slot inventory as two parallel lists, Items and Slots, where the index
 * equals the slot number, and routes every add, stack, drop, drag and consume through them. Start
 * builds the slots, then either reloads stored amounts from PlayerPrefs or grants the starting
 * item on the first run. Stacking goods go from AddItem to checkIfItemExist, which fills matching
 * stacks up to 10 and sends the rest to addItemAtEmptySlot. The four resource counters mirror the
 * totals of their item ids across all slots, so code that changes those slots must also adjust the
 * counters; DropItem does not touch them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class InventoryController : MonoBehaviour {

    public PlayerController player;

    public GameObject slotPrefab;

    public Transform hotbarLayer, inventoryLayer;

    /// <summary>
    /// Counts slots as Start creates them and serves as the next slotNumber; it ends at 20 and
    /// bounds the PlayerPrefs reload loop.
    /// </summary>
    private int slotamount;

    private int indexOfDraggedItem;

    /// <summary>
    /// Source slot of the current drag; SlotController writes it when a drag starts and reads it on
    /// drop to return or swap the item.
    /// </summary>
    public int slot_FromID;

    /// <summary>
    /// While true, Update moves the drag image with the pointer and swaps the touch layer for the
    /// background slot.
    /// </summary>
    public bool draggingItem;

    public Item dragItem;

    public RectTransform canvas, statusBar;

    public GameObject dragItemGameObject, upItemPrefab;

    public Image touchLayer, backgroundSlot;

    /// <summary>
    /// Items[i] is the content of Slots[i]; an empty slot holds a default Item whose itemName is
    /// null and whose itemType is None.
    /// </summary>
    public List<Item> Items = new List<Item>();
    public List<SlotController> Slots = new List<SlotController>();

    /// <summary>
    /// Running totals of grass (id 11), wood (13), metall (12) and rope (14) across all slots,
    /// which the crafting window compares with costs.
    /// </summary>
    public int woodCount, ropeCount, metallCount, grassCount;

    private ItemDatabase database;

    private bool isFull;

    // Use this for initialization
    void Start () {

        // The catalog is found by tag, so an object tagged GameController with an ItemDatabase
        // must exist when Start runs.
        database = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>();
        float slotPos = 0;
        // Five hotbar slots, numbers 0 to 4, placed 55 units apart along x under hotbarLayer;
        // SlotController enables their buttons because their number is below 5.
        for (int i = 0; i < 5; i++)
        {
            GameObject slot = Instantiate(slotPrefab);
            slot.GetComponent<SlotController>().slotNumber = slotamount;
            Slots.Add(slot.GetComponent<SlotController>());
            // Each slot gets a matching empty Item so that both lists keep the same length and
            // index.
            Items.Add(new Item());
            slot.transform.SetParent(hotbarLayer, false);
            slot.name = "slot" + i;
            slot.GetComponent<RectTransform>().localPosition = new Vector3(slot.GetComponent<RectTransform>().localPosition.x + slotPos, 0, 0);
            slotamount++;
            slotPos += 55;
        }
        float slotPosy = 55;
        // Three rows of five backpack slots, numbers 5 to 19, parented to this object; the rows
        // sit at y 55, 0 and -55 and the columns at x offsets 0 to 220.
        for (int i = 0; i < 3; i++)
        {
            slotPos = 0f;
            for (int j = 0; j < 5; j++)
            {
                GameObject slot = Instantiate(slotPrefab);
                slot.GetComponent<SlotController>().slotNumber = slotamount;
                Slots.Add(slot.GetComponent<SlotController>());
                Items.Add(new Item());
                slot.transform.SetParent(transform, false);
                slot.name = "slot" + j;
                slot.GetComponent<RectTransform>().localPosition = new Vector3(slot.GetComponent<RectTransform>().localPosition.x + slotPos, slotPosy, 0);
                slotamount++;
                slotPos += 55;
            }
            slotPosy -= 55;
        }
        // FL marks that a save exists; each stored slot uses the keys S_<n>id_ and S_<n>v_, which
        // SlotController.UpdateSlot writes. For example, slot 3 holding 7 wood reloads as a copy
        // of catalog entry 13 with itemValue 7 and adds 7 to woodCount.
        if (PlayerPrefs.GetInt("FL") > 0)
        {
            for (int i = 0; i < slotamount; i++)
            {
                // Slots without a positive stored amount stay empty.
                if(PlayerPrefs.GetInt("S_" + i + "v_") > 0)
                {
                    // GetItem returns a fresh copy, so setting itemValue here leaves the catalog
                    // entry unchanged.
                    Items[i] = database.GetItem(PlayerPrefs.GetInt("S_" + i + "id_"));
                    Items[i].itemValue = PlayerPrefs.GetInt("S_" + i + "v_");
                    Slots[i].UpdateSlot(this);
                    // The counters start at zero, so adding each loaded stack rebuilds them.
                    if(Items[i].itemId == 11)
                    {
                        grassCount += Items[i].itemValue;
                    }
                    if (Items[i].itemId == 13)
                    {
                        woodCount += Items[i].itemValue;
                    }
                    if (Items[i].itemId == 12)
                    {
                        metallCount += Items[i].itemValue;
                    }
                    if (Items[i].itemId == 14)
                    {
                        ropeCount += Items[i].itemValue;
                    }
                }
            }
        }
        else
        {
            // First run only: grant the catalog item with id 0, then set FL so later starts reload
            // instead.
            AddItem(0, 1);
            PlayerPrefs.SetInt("FL", 1);
        }
	}
	
	// Update is called once per frame
	void Update () {
		// The touch layer and background slot are set on every frame, so changing them elsewhere
		// is overridden while this runs.
		if(draggingItem)
        {
            touchLayer.enabled = false;
            backgroundSlot.enabled = true;
            // Pointer position minus the canvas offset, divided by the canvas x scale; e.g. a
            // mouse at (500,300) with the canvas at (400,240) and scale 0.5 puts the image at
            // (200,120).
            dragItemGameObject.GetComponent<RectTransform>().localPosition = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z) - new Vector3(canvas.localPosition.x, canvas.localPosition.y, canvas.localPosition.z)) / canvas.localScale.x;
        }
        else
        {
            backgroundSlot.enabled = false;
            touchLayer.enabled = true;
        }
    }

    /// <summary>
    /// Ends the drag without touching Items, so callers must place dragItem before calling this.
    /// </summary>
    public void CloseDraggerItem()
    {
        draggingItem = false;
        dragItemGameObject.SetActive(false);
    }

    public void DropHands(int _id)
    {
        player.DropItemFromHand(_id);
    }

    /// <summary>
    /// Starts a drag: it remembers the source slot, shows the item's icon, name (child 0) and
    /// description (child 1), and sets draggingItem so that Update tracks the pointer.
    /// </summary>
    public void ShowDragItem(Item item, int slotNumber)
    {
        indexOfDraggedItem = slotNumber;
        dragItemGameObject.SetActive(true);
        dragItem = item;
        draggingItem = true;
        dragItemGameObject.GetComponent<Image>().sprite = item.itemIcon;
        dragItemGameObject.transform.GetChild(0).GetComponent<Text>().text = item.itemName;
        dragItemGameObject.transform.GetChild(1).GetComponent<Text>().text = item.itemDesc;
    }

    /// <summary>
    /// Passes the slot's itemId to the player's building code; the slot amount is not changed here.
    /// </summary>
    public void Build(int slotNumber)
    {
        player.Building(Slots[slotNumber].item.itemId);
    }

    /// <summary>
    /// Equips by id and type; the item stays in its slot.
    /// </summary>
    public void EquipItem(int slotNumber)
    {
        player.TakeItem(Slots[slotNumber].item.itemId, Slots[slotNumber].item.itemType);
    }

    /// <summary>
    /// Applies fixed food, health and drink gains for ids 22 to 27, 29 and 31; any other id changes
    /// nothing before the cap. PlayEat gets true only for ids 29 and 31.
    /// </summary>
    public void Restore(int id)
    {
        if(id == 26)
        {
            player.currFood += 4;
            player.currHp += 5;
            player.PlayEat(false);
        }
        else if (id == 27)
        {
            player.currFood += 10;
            player.currHp += 5;
            player.PlayEat(false);
        }
        else if (id == 24)
        {
            player.currFood += 5;
            player.currHp += 5;
            player.currDrink += 5;
            player.PlayEat(false);
        }
        else if (id == 25)
        {
            player.currFood += 50;
            player.currHp += 10;
            player.currDrink += 15;
            player.PlayEat(false);
        }
        else if (id == 22)
        {
            player.currFood += 5;
            player.currHp += 5;
            player.currDrink += 5;
            player.PlayEat(false);
        }
        else if (id == 23)
        {
            player.currFood += 15;
            player.currHp += 5;
            player.currDrink += 5;
            player.PlayEat(false);
        }
        else if (id == 29)
        {
            player.currDrink += 25;
            player.PlayEat(true);
        }
        else if (id == 31)
        {
            player.currFood += 5;
            player.currHp += 5;
            player.currDrink += 15;
            player.PlayEat(true);
        }
        // Each stat is capped at 100 after the gain; e.g. food 95 plus 50 from id 25 gives 145,
        // which is stored as 100. Values below 0 are not raised.
        if (player.currFood > 100) player.currFood = 100;
        if (player.currHp > 100) player.currHp = 100;
        if (player.currDrink > 100) player.currDrink = 100;
    }

    /// <summary>
    /// Finds the first slot that holds itemId and merges value into it, with 10 as the stack limit.
    /// Full stacks are skipped, and reaching the last slot without a merge puts the amount in an
    /// empty slot. The item argument is the object that addItemAtEmptySlot stores when a new stack
    /// is needed.
    /// </summary>
    public void checkIfItemExist(int itemId, Item item, int value)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].itemId == itemId)
            {
                if (Items[i].itemType == Item.ItemType.Resources || Items[i].itemType == Item.ItemType.Food || Items[i].itemType == Item.ItemType.Build)
                {
                    // Stacks already at 10 fall through, and the scan goes on.
                    if(Items[i].itemValue != 10)
                    {
                        // An amount of exactly 10 is a whole stack, so it goes straight to an
                        // empty slot instead of merging.
                        if(value == 10)
                        {
                            addItemAtEmptySlot(item, value);
                            Slots[i].UpdateSlot(this);
                            break;
                        }
                        else
                        {
                            Items[i].itemValue += value;
                            if (item.itemId == 11)
                            {
                                grassCount += value;
                            }
                            if (item.itemId == 13)
                            {
                                woodCount += value;
                            }
                            if (item.itemId == 12)
                            {
                                metallCount += value;
                            }
                            if (item.itemId == 14)
                            {
                                ropeCount += value;
                            }
                            // Overflow trace: 8 wood plus 5 gives 13, so 3 spill over; the slot is
                            // set to 10, woodCount goes up 5 and then down 3, and
                            // addItemAtEmptySlot adds the 3 back, a net gain of 5.
                            if (Items[i].itemValue > 10)
                            {
                                value = Items[i].itemValue - 10;
                                Items[i].itemValue = 10;
                                if (item.itemId == 11) grassCount -= value;
                                if (item.itemId == 13) woodCount -= value;
                                if (item.itemId == 12) metallCount -= value;
                                if (item.itemId == 14) ropeCount -= value;
                                addItemAtEmptySlot(item, value);
                                Slots[i].UpdateSlot(this);
                                break;
                            }
                            Slots[i].UpdateSlot(this);
                            break;
                        }                        
                    }
                    else if(i == Items.Count - 1)
                    {
                        addItemAtEmptySlot(item, value);
                    }
                }
                else if(Items[i].itemType == Item.ItemType.MainHand)
                {
                    print("nah?");
                    break;
                }
            }
            else if(i == Items.Count - 1)
            {
                addItemAtEmptySlot(item, value);
            }
        }
    }

    /// <summary>
    /// Removes value units of itemId, emptying whole stacks from the first slot onward and trimming
    /// the last one. E.g. stacks of 10 and 4 with value 12: the first empties, value becomes 2, and
    /// the second drops to 2. Once value reaches 0, later matching stacks lose nothing.
    /// </summary>
    public void DropItem(int itemId, int value)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (itemId == Items[i].itemId)
            {
                if(value >= Items[i].itemValue)
                {
                    value -= Items[i].itemValue;
                    Items[i] = new Item();
                    Slots[i].GetComponent<SlotController>().UpdateSlot(this);
                }
                else
                {
                    int tmpValue = value;
                    value = 0;
                    Items[i].itemValue -= tmpValue;
                    Slots[i].GetComponent<SlotController>().UpdateSlot(this);
                }
                }
        }
    }

    /// <summary>
    /// Looks the id up in the catalog, shows a "+value" popup under the status bar, and then either
    /// stacks the item or puts it in its own empty slot. The popup appears even when the inventory
    /// turns out to be full.
    /// </summary>
    public void AddItem(int id, int value)
    {
        for (int i = 0; i < database.items.Count; i++)
        {
            if (database.items[i].itemId == id)
            {
                // GetItem takes a list position; that works here because each catalog entry's
                // itemId equals its index.
                Item item = database.GetItem(i);
                GameObject upItemTrans = Instantiate(upItemPrefab);
                upItemTrans.transform.SetParent(statusBar, false);
                upItemTrans.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = item.itemIcon;
                upItemTrans.gameObject.transform.GetChild(1).GetComponent<Text>().text = item.itemName;
                upItemTrans.gameObject.transform.GetChild(2).GetComponent<Text>().text = "+" + value;
                if (item.itemType == Item.ItemType.Resources || database.items[i].itemType == Item.ItemType.Food || database.items[i].itemType == Item.ItemType.Build)
                {
                    checkIfItemExist(id, item, value);
                    break;
                }
                else
                {
                    addItemAtEmptySlot(item, value);
                }
            }
        }
    }

    /// <summary>
    /// Puts item, with itemValue set to value, into the first slot whose itemName is null,
    /// refreshes that slot and raises the matching resource counter. The Item object is stored as
    /// given, not copied. If no slot is empty, a red "full inventory!" popup appears and the amount
    /// is lost.
    /// </summary>
    public void addItemAtEmptySlot(Item item, int value)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].itemName == null)
            {
                Items[i] = item;
                Items[i].itemValue = value;
                Slots[i].UpdateSlot(this);
                if(item.itemId == 11)
                {
                    grassCount += item.itemValue;
                }
                if (item.itemId == 13)
                {
                    woodCount += item.itemValue;
                }
                if (item.itemId == 12)
                {
                    metallCount += item.itemValue;
                }
                if (item.itemId == 14)
                {
                    ropeCount += item.itemValue;
                }
                break;
            }
            else if(i == Items.Count-1)
            {
                GameObject upItemTrans2 = Instantiate(upItemPrefab);
                upItemTrans2.transform.SetParent(statusBar, false);
                upItemTrans2.gameObject.transform.GetChild(0).GetComponent<Image>().enabled = false;
                upItemTrans2.gameObject.transform.GetChild(1).GetComponent<Text>().text = "full inventory!";
                upItemTrans2.gameObject.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                upItemTrans2.gameObject.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}

/// <summary>
/// Serves as both catalog entry and slot content; a default-constructed Item, with a null itemName,
/// type None and itemValue 0, marks an empty slot.
/// </summary>
[Serializable]
public class Item
{
    public string itemName;
    public int itemId;
    public string itemDesc;
    public Sprite itemIcon;
    public GameObject itemModel;
    public int itemPower;
    public int itemValue;

    /// <summary>
    /// Crafting cost in each resource, which the item window reads.
    /// </summary>
    public int wood, rope, metall;

    public ItemType itemType;

    /// <summary>
    /// None is the enum's default value, so every new Item() starts as None.
    /// </summary>
    public enum ItemType
    {
        None,
        MainHand,
        OffHand,
        TwoHand,
        Resources,
        Food,
        Drink,
        Build
    }

    /// <summary>
    /// The argument order puts metall before rope, while the fields list rope first. The icon is
    /// loaded from a Resources sprite with the same name as the item.
    /// </summary>
    public Item(string name, int id, string desc, int power, int value, ItemType type, int woodPrice, int metallPrice, int ropePrice)
    {
        itemName = name;
        itemId = id;
        itemDesc = desc;
        itemPower = power;
        itemValue = value;
        itemType = type;
        itemIcon = Resources.Load<Sprite>(name);
        wood = woodPrice;
        rope = ropePrice;
        metall = metallPrice;
    }

    public Item()
    {

    }
}
