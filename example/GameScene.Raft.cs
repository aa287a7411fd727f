// The raft's pieces and what stands on them: building prefabs with snap points, stations, chest,
// net, palms, the shark and the water's reflection camera.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Sets both how many empty Items the Chest prefab's ChestController gets and how many
    /// ChestSlot buttons Raft builds, so the two counts always match.
    /// </summary>
    const int ChestSlots = 10;

    /// <summary>The twelve building prefabs in the order PlayerController reads them.</summary>
    static GameObject[] BuildingPrefabs()
    {
        // The foundation's own box is 2 × 0.2 × 2, so the four side snaps at ±2 on x and z put a
        // neighbouring foundation edge to edge with it.
        GameObject foundation = Piece("Foundation", new Vector3(2, 0.2f, 2));
        foreach (Vector3 side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
        {
            Snap(foundation, "Foundation", side * 2, new Vector3(2, 0.2f, 2));
        }
        // Snap heights follow from the 0.2-thick floor: its top is at 0.1, so a 2-high pillar or
        // wall centres at 0.1 + 1 = 1.1.
        Snap(foundation, "Pillart", new Vector3(0.9f, 1.1f, 0.9f), new Vector3(0.4f, 2, 0.4f));
        Snap(foundation, "Ladder", new Vector3(0, 1.1f, -1), new Vector3(1, 2, 0.2f));
        Snap(foundation, "Wall", new Vector3(0, 1.1f, 1), new Vector3(2, 2, 0.2f));
        Snap(foundation, "Base", new Vector3(0, -0.25f, 1.5f), new Vector3(2, 0.6f, 1));
        Snap(foundation, "Fur", new Vector3(0, 0.2f, 0), new Vector3(1.6f, 0.2f, 1.6f));

        GameObject pillar = Piece("Pillart", new Vector3(0.2f, 2, 0.2f));
        // This offset undoes the foundation's corner snap. A pillar centred at (0.9, 1.1, 0.9)
        // over a foundation puts this floor at (0, 2.2, 0): its 0.2 thickness starts at 2.1, the
        // pillar's top.
        Snap(pillar, "Floor", new Vector3(-0.9f, 1.1f, -0.9f), new Vector3(2, 0.2f, 2));

        GameObject net = Piece("Net", new Vector3(2, 1.2f, 1));
        // The net's collider is switched to a trigger and given a kinematic body.
        net.GetComponent<Collider>().isTrigger = true;
        net.AddComponent<NetController>();
        Body(net, true);

        // Trigger makes the box a trigger tagged Chest, but Piece left the collider disabled and
        // this does not enable it.
        GameObject chest = Piece("Chest", new Vector3(3, 4, 3));
        Trigger(chest, "Chest");
        ChestController cc = chest.AddComponent<ChestController>();
        for (int i = 0; i < ChestSlots; i++)
        {
            cc.items.Add(new Item());
        }

        // The index order must match player.buildinsId. Raft reaches the tree cropplot as
        // player.buildings[11].
        return new[]
        {
            foundation, pillar, Piece("Ladder", new Vector3(1, 2, 0.1f)), Piece("Floor", new Vector3(2, 0.2f, 2)),
            Piece("Wall", new Vector3(2, 2, 0.1f)), Piece("Window", new Vector3(2, 2, 0.1f)), net, chest,
            Station("Cooking Station", 3, true), Station("Water Purifier", 2, false), Station("Cropplot", 1, false),
            Station("Tree Cropplot", 1, false)
        };
    }

    static GameObject Piece(string name, Vector3 size)
    {
        GameObject o = Prefab(name);
        // Each piece gets a BuildingController carrying its prefab name, a disabled box collider
        // and a child "Model" with a Renderer.
        o.AddComponent<BuildingController>().name = name;
        Box(o, size, false, null).enabled = false;
        Obj("Model", o.transform, Vector3.zero).AddComponent<Renderer>();
        return o;
    }

    /// <summary>A disabled trigger on a child that takes the piece tagged so.</summary>
    static void Snap(GameObject piece, string tag, Vector3 position, Vector3 size)
    {
        // Snap adds a child named "Snap" plus the tag. Its trigger box carries that tag and starts
        // disabled.
        Box(Obj("Snap" + tag, piece.transform, position), size, true, tag).enabled = false;
    }

    static void Trigger(GameObject piece, string tag)
    {
        piece.GetComponent<Collider>().isTrigger = true;
        piece.tag = tag;
    }

    /// <summary>A station: its dishes (with raw and cooked children on the cooking station; grown from scale 0 on cropplots), effect and sound.</summary>
    static GameObject Station(string name, int dishes, bool cooking)
    {
        GameObject o = Piece(name, new Vector3(3, 4, 3));
        Trigger(o, "Station");
        o.AddComponent<AudioSource>();
        StationController station = o.AddComponent<StationController>();
        station.cookingStation = cooking;
        // The purifier, cropplot and tree cropplot flags come from exact name matches, so renaming
        // a station silently clears its flag.
        station.waterPurifer = name == "Water Purifier";
        station.cropplot = name == "Cropplot";
        station.treeCropplot = name == "Tree Cropplot";
        // Only "Cropplot" grows at 0.05. The tree cropplot, like the others, gets 0.03.
        station.growthSpeed = station.cropplot ? 0.05f : 0.03f;
        station.effect = Particles(Obj("Effect", o.transform, new Vector3(0, 0.5f, 0)), 18.5f, false);
        station.dishes = new GameObject[dishes];
        for (int i = 0; i < dishes; i++)
        {
            // The x offset is 0.5·i − 0.5. Three dishes sit at −0.5, 0 and 0.5; a single dish sits
            // at −0.5.
            station.dishes[i] = Obj("Dish" + i, o.transform, new Vector3(0.5f * i - 0.5f, 0.5f, 0));
            if (cooking)
            {
                Hidden(Obj("Raw", station.dishes[i].transform, Vector3.zero));
                Hidden(Obj("Cooked", station.dishes[i].transform, Vector3.zero));
            }
            else if (station.waterPurifer)
            {
                // Purifier dishes start inactive. Cropplot dishes stay active but are scaled to
                // zero.
                Hidden(station.dishes[i]);
            }
            else
            {
                station.dishes[i].transform.localScale = Vector3.zero;
            }
        }
        if (station.treeCropplot)
        {
            // The tree cropplot is built with one dish, so dishes[0] exists. Its Palm sits 2.2
            // above that dish, with a disabled 1×1×1 trigger tagged Palm.
            GameObject palm = Obj("Palm", station.dishes[0].transform, new Vector3(0, 2.2f, 0));
            Box(palm, Vector3.one, true, "Palm").enabled = false;
            palm.AddComponent<PalmController>();
        }
        return o;
    }

    static GameObject Coconut()
    {
        GameObject o = Prefab("Coconut");
        Box(o, new Vector3(0.3f, 0.3f, 0.3f), false, "Pickup");
        Body(o, false);
        // The coconut reuses DropBarrelController with coco set, a non-kinematic body and the
        // shared splash prefab.
        DropBarrelController coco = o.AddComponent<DropBarrelController>();
        coco.coco = true;
        coco.splash = splashPrefab;
        return o;
    }

    static void Raft()
    {
        Transform c = canvas.transform;
        GameObject chestLayer = Hidden(Ui("ChestLayer", c));
        player.chestLayer = chestLayer;
        for (int i = 0; i < ChestSlots; i++)
        {
            // The button is made with no target first, because its ChestSlotController is only
            // added to that same object on the next line.
            Button b = Btn("ChestSlot" + i, chestLayer.transform, null, "OnGetItem");
            ChestSlotController slot = b.gameObject.AddComponent<ChestSlotController>();
            b.target = slot;
            slot.slotNumber = i;
            slot.itemIcon = Img("Icon", b.transform, null);
            slot.itemIcon.enabled = false;
            slot.itemValue = Txt("Value", b.transform, "");
            slot.itemValue.enabled = false;
        }

        Button sb = Btn("StationSlot", c, null, "OnGetItem");
        StationSlot stationSlot = sb.gameObject.AddComponent<StationSlot>();
        sb.target = stationSlot;
        stationSlot.icon = Img("Icon", sb.transform, null);
        stationSlot.icon.enabled = false;
        stationSlot.nameStation = Txt("StationName", sb.transform, "");
        stationSlot.informationText = Txt("StationHint", sb.transform, "");
        // The station slot stays hidden, and so does the chest layer holding all ChestSlot
        // buttons.
        player.stationSlot = Hidden(sb.gameObject);

        // This needs PlayerObject to have filled player.buildings. Index 11 is the Tree Cropplot
        // station, the only prefab given a PalmController.
        player.buildings[11].GetComponentInChildren<PalmController>().coco = Coconut();

        // game.pickups[0] is the Plank pickup, so Loot must have run before Raft.
        Shark(false, game.pickups[0], splashPrefab);

        // The reflection camera is a root 1.6 below the origin, pitched −20°.
        GameObject reflection = Obj("ReflectionCamera", null, new Vector3(0, -1.6f, 0));
        reflection.transform.localEulerAngles = new Vector3(-20, 0, 0);
        reflection.AddComponent<Camera>();
        reflection.AddComponent<ReflectionCameraControl>();
    }
}
