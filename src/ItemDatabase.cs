/*
 * Builds the fixed item catalog in Awake, so it is ready before other components' Start methods
 * look it up by the GameController tag. Each entry's itemId equals its position in the list, which
 * lets callers pass an id where GetItem expects an index. GetItem hands out copies, so callers can
 * change itemValue on what they receive without altering the catalog.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabase : MonoBehaviour {

    /// <summary>
    /// Positions run from 0 to 32; the order must keep itemId equal to position, or GetItem and
    /// direct items[n] lookups return the wrong entry.
    /// </summary>
    public List<Item> items = new List<Item>();

	void Awake () {
        // Arguments are name, id, description, power, starting amount 1, type, then the wood,
        // metall and rope costs; e.g. the Hook costs 3 metall and 2 rope.
        items.Add(new Item("Hook", 0, "Used to catch the useful tools in the ocean.", 0, 1, Item.ItemType.MainHand, 0, 3, 2));
        items.Add(new Item("Hammer", 1, "Used in building and repairing your raft!", 0, 1, Item.ItemType.MainHand, 5, 2, 0));
        items.Add(new Item("Axe", 2, "Great for chopping down trees and the raft itself.", 0, 1, Item.ItemType.MainHand, 4, 5, 1));
        items.Add(new Item("Spear", 3, "Defend your raft!", 0, 1, Item.ItemType.MainHand, 4, 4, 2));
        items.Add(new Item("Fishing Rod", 4, "You can fish the fish. Good luck!", 0, 1, Item.ItemType.MainHand, 3, 0, 2));
        items.Add(new Item("Chest", 5, "Store your items here.", 0, 1, Item.ItemType.Build, 8, 10, 0));
        items.Add(new Item("Cooking Station", 6, "Prepare the food in here!", 0, 1, Item.ItemType.Build, 2, 3, 1));
        items.Add(new Item("Water Purifier", 7, "Used to purify the salt water in drinkable one.", 0, 1, Item.ItemType.Build, 4, 0, 1));
        items.Add(new Item("Cropplot", 8, "Plant your seeds in here.", 0, 1, Item.ItemType.Build, 4, 0, 2));
        items.Add(new Item("Tree Cropplot", 9, "Here you can plant tree seeds.", 0, 1, Item.ItemType.Build, 8, 0, 3));
        items.Add(new Item("Net", 10, "Used to catch items passin by your raft.", 0, 1, Item.ItemType.Build, 2, 0, 3));

        // Ids 11 to 14 are the raw resources that InventoryController counts and the crafting
        // window spends; they cost nothing themselves.
        items.Add(new Item("Grass", 11, "Used in craft.", 0, 1, Item.ItemType.Resources, 0, 0, 0));
        items.Add(new Item("Metall", 12, "Used in craft.", 0, 1, Item.ItemType.Resources, 0, 0, 0));
        items.Add(new Item("Wood", 13, "Used in craft.", 0, 1, Item.ItemType.Resources, 0, 0, 0));
        items.Add(new Item("Rope", 14, "Used in craft.", 0, 1, Item.ItemType.Resources, 0, 0, 0));

        // Wall and Window (19, 20) also need one grass, a rule that ItemLayerController holds
        // instead of these fields.
        items.Add(new Item("Foundation", 15, "Expand your raft.", 0, 1, Item.ItemType.Build, 2, 0, 1));
        items.Add(new Item("Pillart", 16, "Important for 2nd floor.", 0, 1, Item.ItemType.Build, 2, 2, 0));
        items.Add(new Item("Ladder", 17, "Just ladder.", 0, 1, Item.ItemType.Build, 3, 2, 0));
        items.Add(new Item("Floor", 18, "Floor for other floors.", 0, 1, Item.ItemType.Build, 1, 0, 0));
        items.Add(new Item("Wall", 19, "Gives some kind of protection.", 0, 1, Item.ItemType.Build, 2, 0, 0));
        items.Add(new Item("Window", 20, "Same as window.", 0, 1, Item.ItemType.Build, 2, 0, 0));

        // Ids 22 to 27, 29 and 31 have effects in InventoryController.Restore, and
        // SlotController.Select refuses to consume 28.
        items.Add(new Item("Tincan", 21, "Can be filled with water.", 0, 1, Item.ItemType.MainHand, 0, 2, 0));
        items.Add(new Item("Fish", 22, "Can be cooked on fire.", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Cooked fish", 23, "Restores hunger and health.", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Shark meat", 24, "If only it were cooked!", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Cooked shark meat", 25, "It tastes delicious!", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Potato", 26, "Can be cooked and planted.", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Cooked potato", 27, "It tastes okay.", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Tincan with salt water", 28, "It is drinkable but not so good.", 0, 1, Item.ItemType.Drink, 0, 0, 0));
        items.Add(new Item("Tincan with drinkable water", 29, "Restores thirst.", 0, 1, Item.ItemType.Drink, 0, 0, 0));
        items.Add(new Item("Palm seed", 30, "Plant it in a tree cropplot.", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Coconut", 31, "Contains milk!", 0, 1, Item.ItemType.Food, 0, 0, 0));
        items.Add(new Item("Repair", 32, "Reapir raft", 0, 1, Item.ItemType.Build, 1, 0, 0));
    }

    /// <summary>
    /// Builds a new Item from the entry at position id, which reloads its icon by name; ids outside
    /// 0 to Count-1 return null.
    /// </summary>
    public Item GetItem(int id)
    {
        if (id >= 0 && id < items.Count)
        {
            return new Item(items[id].itemName, items[id].itemId, items[id].itemDesc, items[id].itemPower, items[id].itemValue, items[id].itemType, items[id].wood, items[id].metall, items[id].rope);
        }
        return null;
    }


}
