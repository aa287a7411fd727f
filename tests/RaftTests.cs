// The raft played through the Game scene: building, repair, axe and palms, shark and spear,
// tin can, stations, chest, net, save and continue, the reflection camera.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaftTests : SceneTest
{
    /// <summary>A new game with these items after the hook (slot1 on), and resources when asked.</summary>
    InventoryController NewGame(bool resources, params int[] items)
    {
        Play("tap NewGame\nwait 1");
        InventoryController inventory = Find<InventoryController>("Inventory");
        // Each id is added once, into the next free slot from slot1, since the hook holds slot0.
        foreach (int id in items)
        {
            inventory.AddItem(id, 1);
        }
        if (resources)
        {
            // Ten of item 13 (wood) and ten of item 14, which the tests below count as rope.
            inventory.AddItem(13, 10);
            inventory.AddItem(14, 10);
        }
        return inventory;
    }

    static BuildingController[] Buildings(string name)
    {
        // Null entries in the buildings list are skipped, and the rest are matched by name.
        return Find<GameController>("GameController").buildings.Where(b => b != null && b.name == name).ToArray();
    }

    /// <summary>
    /// One swing: a press, then half a second.
    /// </summary>
    const string Chop = "press Attack\nwait 0.5\n";

    [Fact]
    public void HammerPlacesAFoundationOnASnapPointAndTakesItsCost()
    {
        // Item 1 (the hammer) goes to slot1 and item 6 to slot2.
        InventoryController inventory = NewGame(true, 1, 6);
        // Hammer, Foundation, then a press while aiming at (-2, 0.2, 2) opens a placement preview.
        Play("tap slot1\nwait 1\ntap HammerButton\nwait 0.1\ntap Foundation\nwait 0.1\nlook -2 0.2 2\npress Attack\nwait 0.2");
        Assert.NotNull(Element("BuildingPlace"));
        // Looking up to the sky, rotating and looking back must not throw.
        Play("look 0 30 0\nwait 0.1\ntap Rotate\nlook -2 0.2 2\nwait 0.1");
        Assert.DoesNotContain(output, line => line.StartsWith("Exception"));
        // The foundation snaps to (-2, 0, 2) and costs 2 wood and 1 rope (10 → 8, 10 → 9); BC
        // rises from 3 to 4.
        Play("press Attack\nwait 0.5");

        Assert.Null(Element("BuildingPlace"));
        Assert.Equal(new Vector3(-2, 0, 2), Buildings("Foundation").Last().transform.position);
        Assert.Equal(8, inventory.woodCount);
        Assert.Equal(9, inventory.ropeCount);
        Assert.Equal(4, PlayerPrefs.GetInt("BC"));
        // Item 6 is placed as a Cooking Station without taking any wood or rope.
        Play("look -2 0.2 0\ntap slot2\nwait 0.2\npress Attack\nwait 0.5");
        Assert.Single(Buildings("Cooking Station"));
        Assert.Equal(8, inventory.woodCount);
        Assert.Equal(9, inventory.ropeCount);
    }

    [Fact]
    public void PreviewOffASnapPointIsNotPlacedAndCancelDropsIt()
    {
        // Item 5 is a chest; at (0, 0, 2) there is no snap point, so the press leaves the preview
        // open.
        NewGame(false, 5);
        Play("look 0 0 2\ntap slot1\nwait 0.2\npress Attack\nwait 0.5");
        Assert.NotNull(Element("BuildingPlace"));
        // Cancel closes the preview, keeps the chest in slot1 and saves no building.
        Play("tap Cancel\nwait 0.5");

        Assert.Null(Element("BuildingPlace"));
        Assert.Equal("slot1 [Chest] \"1\"", Element("slot1"));
        Assert.Equal(3, PlayerPrefs.GetInt("BC"));
    }

    [Fact]
    public void RepairCostsAPlankAndGivesBack25Hp()
    {
        // Item 2 (the axe) goes to slot1 and item 1 (the hammer) to slot2.
        InventoryController inventory = NewGame(true, 2, 1);
        // One chop takes the foundation at (-2, 0, 0) from 100 to 75 hp; the hammer in Repair mode
        // then shows that hp.
        Play("tap slot1\nwait 1\nlook -2 0.1 0\nwait 0.1\n" + Chop + "tap slot2\nwait 1\ntap HammerButton\nwait 0.1\ntap Repair\nwait 0.1\npress Attack\nwait 0.1");
        Assert.Equal("InfoText \"Foundation: 75hp\"", Element("InfoText"));
        // One repair swing spends 1 wood: 75 + 25 = 100 hp, and wood goes 10 → 9, checked both by
        // summing the stacks and by woodCount.
        Play(Chop);

        Assert.Equal(100, Buildings("Foundation")[0].currHp);
        Assert.Equal(9, inventory.Items.Where(i => i.itemId == 13).Sum(i => i.itemValue));
        Assert.Equal(9, inventory.woodCount);
        // After the repair the hammer can still open a placement preview.
        Play("tap HammerButton\ntap Foundation\nwait 0.1\npress Attack\nwait 0.2");
        Assert.NotNull(Element("BuildingPlace"));
    }

    [Fact]
    public void AxeRemovesABuildingAfterFourHits()
    {
        NewGame(false, 2);
        Play("tap slot1\nwait 1\nlook -2 0.1 0\nwait 0.1");
        Assert.Equal("InfoText \"Foundation: 100hp\"", Element("InfoText"));
        // Four chops of 25 take the foundation from 100 hp to 0; it is removed, two remain, and
        // its saved id becomes -1.
        Play(Chop + Chop + Chop + Chop);

        Assert.Equal(2, Buildings("Foundation").Length);
        Assert.Equal(-1, PlayerPrefs.GetInt("b:0_id"));
    }

    [Fact]
    public void GrownPalmGivesWoodCoconutsAndASeed()
    {
        // Slot1 gets item 9, slot2 the seed (item 30) and slot3 the axe.
        InventoryController inventory = NewGame(false, 9, 30, 2);
        // Places the tree plot, plants the seed, waits 60 s for it to grow, then equips the axe
        // and looks at the crown.
        Play("look 2 0.2 0\ntap slot1\nwait 0.2\npress Attack\nwait 0.5\ngoto 0.8 1 0\nwait 0.1\ndrag slot2 StationSlot\nwait 60\ntap slot3\nwait 1\nlook 1.5 2.9 0\nwait 0.1");
        Assert.Equal("InfoText \"Cut palm\"", Element("InfoText"));
        // Seven chops cut the palm; Take on the plot's base then collects what is left.
        Play(string.Concat(Enumerable.Repeat(Chop, 7)) + "look 1.5 0.19 0\nwait 0.1\ntap Take\nwait 0.1");

        // That gives 7 wood, a seed (30) and coconuts (31), and the plot is no longer grown.
        Assert.Equal(7, inventory.woodCount);
        Assert.Contains(inventory.Items, i => i.itemId == 30);
        Assert.Contains(inventory.Items, i => i.itemId == 31);
        Assert.False(Buildings("Tree Cropplot")[0].GetComponent<StationController>().finishGrowth);
        // Replanting, waiting 60 s and one chop leave the palm grown again.
        Play("drag slot2 StationSlot\nwait 60\nlook 1.5 2.9 0\nwait 0.1\n" + Chop);
        Assert.True(Buildings("Tree Cropplot")[0].GetComponent<StationController>().finishGrowth);
    }

    [Fact]
    public void SharkBitesAFoundationAndTheSpearHurtsIt()
    {
        InventoryController inventory = NewGame(false, 3);
        Play("tap slot1\nwait 1");
        // Waits up to 400 s, one second at a time, until the shark has bitten a foundation.
        for (int i = 0; i < 400 && Buildings("Foundation").All(b => b.currHp == 100); i++)
        {
            Play("wait 1");
        }
        SharkController shark = Find<SharkController>("Shark");
        Vector3 p = shark.transform.position;
        // Invariant formatting keeps the decimal points; the player stands one unit beside and
        // above the shark.
        Play(FormattableString.Invariant($"goto {p.x + 1} {p.y + 1} {p.z}\nlook Shark\nwait 0.1"));
        Assert.Equal("InfoText \"Attack!\"", Element("InfoText"));
        Play("press Attack\nwait 0.5");

        // One spear thrust takes the shark below 150 hp.
        Assert.True(shark.currHp < 150);
        Assert.Contains(Buildings("Foundation"), b => b.currHp < 100);
        // After 150 damage, further damage gives no more item 24.
        shark.OnGetDamage(150);
        int meat = inventory.Items.Where(i => i.itemId == 24).Sum(i => i.itemValue);
        shark.OnGetDamage(10);
        Assert.Equal(meat, inventory.Items.Where(i => i.itemId == 24).Sum(i => i.itemValue));
    }

    [Fact]
    public void TinCanFillsWithSaltWaterFromTheSea()
    {
        // Cans (item 21) go to slots 1 and 2; aiming at the water at (0, 0, 2) shows "Get water".
        InventoryController inventory = NewGame(false, 21, 21);
        Play("tap slot1\nwait 1\nlook 0 0 2\nwait 0.1");
        Assert.Equal("InfoText \"Get water\"", Element("InfoText"));
        Play("press Attack\nwait 0.5");

        Assert.DoesNotContain(output, line => line.StartsWith("Exception"));
        // One press turns both cans into item 28.
        Assert.Equal(28, inventory.Items[1].itemId);
        Assert.Equal(28, inventory.Items[2].itemId);
    }

    [Fact]
    public void CookingStationCooksFishAndGivesItBack()
    {
        // The Cooking Station goes to slot1 and a fish (item 22) to slot2.
        InventoryController inventory = NewGame(false, 6, 22);
        Play("look -2 0.2 0\ntap slot1\nwait 0.2\npress Attack\nwait 0.5\ngoto -1 1 0\nwait 0.1");
        Assert.Equal("StationSlot \"Cooking Station\" \"Put here raw food.\"", Element("StationSlot"));
        Play("drag slot2 StationSlot");
        Assert.Empty(Printed("tap slot2"));
        // After 18 s the slot shows a fish, and a tap then gives item 23 back.
        Play("wait 18");
        Assert.Equal("StationSlot [Fish] \"Cooking Station\" \"Put here raw food.\"", Element("StationSlot"));
        Play("wait 1\ntap StationSlot");
        Assert.Contains(inventory.Items, i => i.itemId == 23);

        // Two more fish go through repeated drops, 10 s waits and taps, and the station's slot
        // still shows a fish each time.
        inventory.AddItem(22, 2);
        Play("drag slot2 StationSlot\nwait 10\ntap StationSlot\ndrag slot2 StationSlot\nwait 10");
        Assert.Equal("StationSlot [Fish] \"Cooking Station\" \"Put here raw food.\"", Element("StationSlot"));
        Play("drag slot2 StationSlot\nwait 10");
        Assert.Equal("StationSlot [Fish] \"Cooking Station\" \"Put here raw food.\"", Element("StationSlot"));
    }

    [Fact]
    public void CropplotGivesTwoPotatoesOnlyWhenGrown()
    {
        // Item 8 goes to slot1 and two potatoes (item 26) to the next slot.
        InventoryController inventory = NewGame(false, 8, 26, 26);
        Func<int> potatoes = () => inventory.Items.Where(i => i.itemId == 26).Sum(i => i.itemValue);
        // Tapping the plot before it has grown gives the planted potato back, so the count stays
        // at 2.
        Play("look -2 0.2 0\ntap slot1\nwait 0.2\npress Attack\nwait 0.5\ngoto -1 1 0\nwait 0.1\ndrag slot2 StationSlot\nwait 1\ntap StationSlot");
        Assert.Equal(2, potatoes());
        Play("wait 40\ndrag slot2 StationSlot\ntap StationSlot");
        Assert.Equal(2, potatoes());
        Play("drag slot2 StationSlot\nwait 15\ndrag slot2 StationSlot\nwait 10\ntap StationSlot");
        Assert.Equal(2, potatoes());
        // A grown plot gives two potatoes for the one planted, so 2 becomes 3.
        Play("drag slot1 StationSlot\nwait 40\ntap StationSlot");

        Assert.Equal(3, potatoes());
    }

    [Fact]
    public void ChestKeepsDroppedItemsAndGivesThemBack()
    {
        InventoryController inventory = NewGame(true, 5, 2);
        // Places the chest, equips the axe, opens the chest and drags the 10 wood in slot3 into
        // ChestSlot0.
        Play("look -2 0.2 0\ntap slot1\nwait 0.2\npress Attack\nwait 0.5\ngoto -1 1 0\ntap slot2\nwait 1\ntap ChestButton\nwait 0.1\ndrag slot3 ChestSlot0\nwait 0.1");
        Assert.Equal("ChestSlot0 [Wood] \"10\"", Element("ChestSlot0"));
        Assert.Null(inventory.Items[3].itemName);
        Assert.Equal(0, inventory.woodCount);
        // Dropping the rope from slot4 onto the filled ChestSlot0 swaps them: wood 10, rope 0.
        Play("drag slot4 ChestSlot0\nwait 0.1");
        Assert.Equal(new[] { 10, 0 }, new[] { inventory.woodCount, inventory.ropeCount });
        // Dropping the axe into ChestSlot1 logs drop_Axe; tapping ChestSlot0 returns the 10 rope
        // and empties that slot.
        Play("drag slot2 ChestSlot1\nwait 1\ntap ChestSlot0\nwait 0.1");

        Assert.Equal("ChestSlot0", Element("ChestSlot0"));
        Assert.Contains(inventory.Items, i => i.itemId == 14 && i.itemValue == 10);
        Assert.Equal(10, inventory.ropeCount);
        Assert.Contains("drop_Axe", output);
    }

    [Fact]
    public void NetStopsADriftingPickup()
    {
        NewGame(false, 10);
        // Item 10 is placed at (2, -0.3, 1.6).
        Play("look 2 -0.3 1.6\ntap slot1\nwait 0.2\npress Attack\nwait 0.5");
        GameObject plank = Find<GameController>("GameController").pickups[0];
        // A copy of the first pickup prefab is spawned at x 2, z -40, upstream of the net.
        PickupController pickup = UnityEngine.Object.Instantiate(plank, new Vector3(2, plank.transform.position.y, -40), plank.transform.rotation).GetComponent<PickupController>();
        Play("wait 150");

        // After 150 s it has stopped before z 1.5.
        Assert.Equal(0, pickup.speed);
        Assert.True(pickup.transform.position.z < 1.5f);
    }

    [Fact]
    public void ContinueBringsBackChestAndStationButNotARemovedBuilding()
    {
        // Three more wood start a separate stack.
        NewGame(true, 5, 6, 2, 22).AddItem(13, 3);
        // Places the chest and the cooking station, puts the fish on the station, moves two stacks
        // into the chest, chops away the foundation at x 2, then saves through the menu and
        // continues.
        Play("look -2 0.2 0\ntap slot1\nwait 0.2\npress Attack\nwait 0.5\nlook 0.01 0.2 0\ntap slot2\nwait 0.2\npress Attack\nwait 0.5\ndrag slot4 StationSlot\n"
            + "goto -1 1 0\nwait 0.1\ntap ChestButton\nwait 0.1\ndrag slot0#2 ChestSlot0\ndrag slot2#2 ChestSlot1\nwait 0.1\ntap ChestButton\ngoto 0 1 0\ntap slot3\nwait 1\nlook 2 0.1 0\n" + Chop + Chop + Chop + Chop
            + "tap MenuButton\ntap Yes\nwait 1.5\ntap No\ntap Continue\nwait 1.5\ngoto -1 1 0\nwait 0.1\ntap ChestButton\nwait 0.1");

        // After Continue two foundations remain, both chest stacks are back, and the station holds
        // the cooked item 23.
        Assert.Equal(2, Buildings("Foundation").Length);
        Assert.Equal("ChestSlot0 [Wood] \"10\"", Element("ChestSlot0"));
        Assert.Equal("ChestSlot1 [Wood] \"3\"", Element("ChestSlot1"));
        Assert.Equal(23, Buildings("Cooking Station")[0].GetComponent<StationController>().item.itemId);
    }

    [Fact]
    public void ABuildingPlacedAfterContinueTakesTheRemovedOnesPlace()
    {
        NewGame(true, 2, 1);
        // Removes the foundation at x 2, reloads through Continue, and places a new foundation at
        // (-2, 0, 2).
        Play("tap slot1\nwait 1\nlook 2 0.1 0\nwait 0.1\n" + Chop + Chop + Chop + Chop + "tap MenuButton\ntap Yes\nwait 1.5\ntap No\ntap Continue\nwait 1.5\n"
            + "tap slot2\nwait 1\ntap HammerButton\ntap Foundation\nlook -2 0.2 2\npress Attack\nwait 0.2\npress Attack\nwait 0.5");

        GameController game = Find<GameController>("GameController");
        // The new foundation takes index 2, freed by the removed one, and is saved under b:2 with
        // id 0.
        Assert.Equal(new Vector3(-2, 0, 0), game.buildings[0].transform.position);
        Assert.Equal(new Vector3(-2, 0, 2), game.buildings[2].transform.position);
        Assert.Equal(0, PlayerPrefs.GetInt("b:2_id"));
    }

    [Fact]
    public void ReflectionCameraRendersIntoTheMirrorTexture()
    {
        NewGame(false);
        Play("wait 0.1");

        // The reflection camera renders into the shared mirror texture, and culling inversion is
        // off once it has rendered.
        Camera reflection = Engine.Roots().Find(o => o.name == "ReflectionCamera").GetComponent<Camera>();
        Assert.Same(MirrorReflection.m_ReflectionTexture, reflection.targetTexture);
        Assert.False(GL.invertCulling);
    }
}
