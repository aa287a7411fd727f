// The Game scene's loot at sea: drifting pickups, throw-away barrel, supply chest, rewards.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Loot()
    {
        // The order Spawner reads them: 0-2 random resources, 3 a barrel, 4 a bonus barrel.
        game.pickups = new[]
        {
            Pickup("Plank", 0, new Vector3(1.2f, 0.3f, 0.5f)),
            Pickup("Leaves", 2, new Vector3(0.8f, 0.3f, 0.8f)),
            Pickup("Metal", 3, new Vector3(0.6f, 0.3f, 0.6f)),
            Pickup("Barrel", 1, new Vector3(0.7f, 0.7f, 0.9f)),
            Pickup("BonusBarrel", 4, new Vector3(0.7f, 0.7f, 0.9f))
        };

        GameObject bobber = Prefab("Bobber");
        bobber.AddComponent<BobberController>().splash = splashPrefab;
        Body(bobber, false);
        Box(bobber, new Vector3(0.2f, 0.2f, 0.2f), false, null);
        bobber.AddComponent<LineRenderer>();
        player.rod.bobberPrefab = bobber;

        GameObject dropBarrel = Prefab("DropBarrel");
        dropBarrel.AddComponent<DropBarrelController>().splash = splashPrefab;
        Body(dropBarrel, false);
        Box(dropBarrel, new Vector3(0.6f, 0.6f, 0.6f), false, "Pickup");
        BackgroundSlot background = inventory.backgroundSlot.gameObject.AddComponent<BackgroundSlot>();
        background.inventory = inventory;
        background.player = player.transform;
        background.dropBarrel = dropBarrel;

        GameObject chest = Obj("SupplyChest", null, new Vector3(1.5f, 0, -1.8f));
        chest.AddComponent<ChestInventoryController>();
        Box(chest, new Vector3(0.8f, 0.6f, 0.8f), false, "Pickup");
    }

    /// <summary>A drifting pickup at the sea's top; barrels lie with their up downstream (+z).</summary>
    static GameObject Pickup(string name, int lootItemId, Vector3 size)
    {
        GameObject o = Prefab(name);
        bool barrel = lootItemId == 1 || lootItemId == 4;
        if (barrel)
        {
            o.transform.rotation = Quaternion.Euler(90, 0, 0);
        }
        Box(o, size, false, "Pickup");
        Body(o, true);
        PickupController pickup = o.AddComponent<PickupController>();
        pickup.lootItemId = lootItemId;
        pickup.speedWave = 0.1f;
        // The body bobs along the world's up: a barrel's local z.
        pickup.waveVector = barrel ? new Vector3(0, 0, 0.05f) : new Vector3(0, 0.05f, 0);
        Obj("Body", o.transform, Vector3.zero);
        return o;
    }
}
