// The Game scene's core: new game, save and continue, survival, inventory, crafting, pause.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : SceneTest
{
    /// <summary>
    /// Looked up afresh on each read, so after Continue reloads the Game scene it returns the new
    /// scene's controller, not the old one.
    /// </summary>
    InventoryController Inventory
    {
        get { return Find<InventoryController>("Inventory"); }
    }

    /// <summary>
    /// Found anew on every read, like Inventory.
    /// </summary>
    PlayerController Player
    {
        get { return Find<PlayerController>("Player"); }
    }

    [Fact]
    public void NewGameBuildsAndSavesTheStartRaftWithTheHookInTheHotbar()
    {
        // One second covers the 0.6 s scene load, so the start raft is already built and saved
        // when the asserts run.
        Play("tap NewGame\nwait 1");
        // BC counts the saved buildings, and the start raft has three.
        Assert.Equal(3, PlayerPrefs.GetInt("BC"));
        for (int i = 0; i < 3; i++)
        {
            // Each start building is saved under "b:" + its index with id 0, and its x position is
            // 2 * i - 2, so i = 0, 1, 2 gives -2, 0 and 2.
            Assert.Equal(0, PlayerPrefs.GetInt("b:" + i + "_id"));
            Assert.Equal(2 * i - 2, PlayerPrefs.GetFloat("b:" + i + "_id:0_t.p.x"));
        }
        Assert.Equal("slot0 [Hook]", Element("slot0"));
        // FL reads 1 once a save exists; the death test expects it back at 0.
        Assert.Equal(1, PlayerPrefs.GetInt("FL"));
    }

    [Fact]
    public void ContinueBringsBackBuildingsInventoryAndStats()
    {
        Play("tap NewGame\nwait 1");
        Inventory.AddItem(13, 7);
        // Waits ten seconds so the stats drop, leaves through the pause menu with Yes, answers No
        // to the rate question and continues; the drink and food ranges below are what that
        // stretch of play leaves.
        Play("wait 10\ntap MenuButton\ntap Yes\nwait 1.2\ntap No\ntap Continue\nwait 1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // The hook holds slot0, so seven wood fill one stack in slot1.
        Assert.Equal("slot1 [Wood] \"7\"", Element("slot1"));
        Assert.Equal(7, Inventory.woodCount);
        Assert.Equal(3, Find<GameController>("GameController").buildings.Count);
        Assert.InRange(Player.currDrink, 97.5, 98.1);
        Assert.InRange(Player.currFood, 98.6, 99);
    }

    [Fact]
    public void ThirstAndHungerFallUntilHealthRunsOutAndTheSaveIsWiped()
    {
        // After about 100 s the drink bar is at 0.80 and the food bar at 0.89, so drink falls
        // faster than food.
        Play("tap NewGame\nwait 1\nwait 99");
        Assert.Equal("DrinkBar [DrinkBar] fill 0.80", Element("DrinkBar"));
        Assert.Equal("FoodBar [FoodBar] fill 0.89", Element("FoodBar"));
        // By about 510 s health has fallen to between 40 and 60 but is not yet gone.
        Play("wait 410");
        Assert.InRange(Player.currHp, 40, 60);
        // The blood overlay's alpha follows lost health: at 50 hp it is (100 - 50) / 100 = 0.5.
        Assert.Equal((100 - Player.currHp) / 100, Player.blood.color.a, 3);
        // Twelve more seconds end the run: Menu loads, Continue is hidden and FL is back to 0.
        Play("wait 12");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Null(Element("Continue"));
        Assert.Equal(0, PlayerPrefs.GetInt("FL"));
    }

    [Fact]
    public void StacksSpillAndTheInventoryFills()
    {
        Play("tap NewGame\nwait 1");
        // The first add of 8 fills slot1 with 8; the second tops it up to 10 and spills 6 into
        // slot2, so a wood stack holds at most 10.
        Inventory.AddItem(13, 8);
        Inventory.AddItem(13, 8);
        Assert.Equal("slot1 [Wood] \"10\"", Element("slot1"));
        Assert.Equal("slot2 [Wood] \"6\"", Element("slot2"));
        Assert.Equal(16, Inventory.woodCount);
        // Eighteen single adds run past the free slots, and at least one of them shows the "full
        // inventory!" text.
        for (int i = 0; i < 18; i++)
        {
            Inventory.AddItem(21, 1);
        }
        Assert.Contains(Show(), line => line.Contains("\"full inventory!\""));
    }

    [Fact]
    public void DragMovesAndSwapsItems()
    {
        Play("tap NewGame\nwait 1");
        Inventory.AddItem(13, 4);
        // Dragging onto an empty slot moves the whole stack and leaves slot1 empty.
        Play("drag slot1 slot3");
        Assert.Equal("slot1", Element("slot1"));
        Assert.Equal("slot3 [Wood] \"4\"", Element("slot3"));
        // Dragging onto a filled slot swaps the two stacks, so the wood goes to slot0 and the hook
        // to slot3.
        Play("drag slot3 slot0");
        Assert.Equal("slot0 [Wood] \"4\"", Element("slot0"));
        Assert.Equal("slot3 [Hook]", Element("slot3"));
    }

    [Fact]
    public void HotbarTapsEquipToolsAndSwapTheHand()
    {
        Play("tap NewGame\nwait 1");
        // Item 2 goes to slot1; tapping slot0 equips the hook tool and slot1 the axe, which makes
        // rightItems index 2 the active hand object and turns index 0 off.
        Inventory.AddItem(2, 1);
        Play("tap slot0\nwait 1");
        Assert.Contains("equip_HookTool", output);
        Play("tap slot1\nwait 1");
        Assert.Contains("equip_Axe", output);
        Assert.True(Player.rightItems[2].activeSelf);
        Assert.False(Player.rightItems[0].activeSelf);
        Play("tap InventoryButton");
        // While the inventory is open, slot0#2 is not an enabled button, so the host refuses the
        // tap.
        Play("tap slot0#2");
        Assert.Contains("refused: slot0#2 is not an enabled button", output);
    }

    [Fact]
    public void FoodAndDrinkRestoreStatsUpTo100()
    {
        Play("tap NewGame\nwait 1");
        // Item 31 (two coconuts) goes to slot1, item 28 to slot2 and item 29 to slot3.
        Inventory.AddItem(31, 2);
        Inventory.AddItem(28, 1);
        Inventory.AddItem(29, 1);
        Player.currFood = 50;
        // One coconut adds 5 food (50 → 55) and leaves one in the stack; hp and drink stay at 100.
        Play("tap slot1");
        Assert.Equal(55, Player.currFood, 1);
        Assert.Equal(100, Player.currHp);
        Assert.Equal(100, Player.currDrink);
        Assert.Equal("slot1 [Coconut] \"1\"", Element("slot1"));
        Player.currDrink = 50;
        // Tapping the salt-water can changes nothing: drink stays at 50 and the item stays in
        // slot2.
        Play("tap slot2");
        Assert.Equal(50, Player.currDrink, 1);
        Assert.Equal("slot2 [Tincan with salt water]", Element("slot2"));
        // Item 29 adds 25 drink (50 → 75) and leaves an empty Tincan behind.
        Play("tap slot3");
        Assert.Equal(75, Player.currDrink, 1);
        Assert.Equal("slot3 [Tincan]", Element("slot3"));
    }

    [Fact]
    public void CraftingShowsTheItemAndCraftsOnlyWithEnough()
    {
        Play("tap NewGame\nwait 1\ntap InventoryButton\ntap Hammer");
        Assert.Equal("ItemName \"Hammer\"", Element("ItemName"));
        Assert.Equal("ItemType \"MainHand\"", Element("ItemType"));
        Assert.Equal("Res0 [Wood] \"0/5\"", Element("Res0"));
        Assert.Equal("Res1 [Metall] \"0/2\"", Element("Res1"));
        // The Hammer needs 5 wood and 2 Metall; with none of either, Craft puts nothing into
        // slot1.
        Play("tap Craft");
        Assert.Equal("slot1", Element("slot1"));
        // The 12 wood fill stacks of 10 and 2.
        Inventory.AddItem(13, 10);
        Inventory.AddItem(13, 2);
        Inventory.AddItem(12, 2);
        // Crafting takes 5 wood and both Metall, so the panel then shows 7/5 and 0/2.
        Play("tap Craft");
        Assert.Contains(Show(), line => line.EndsWith("[Hammer]") && line.StartsWith("slot"));
        Assert.Equal("Res0 [Wood] \"7/5\"", Element("Res0"));
        Assert.Equal("Res1 [Metall] \"0/2\"", Element("Res1"));
        // Without Metall this Craft does nothing, and wood stays at 7.
        Play("tap Craft");
        Assert.Equal(7, Inventory.woodCount);
    }

    [Fact]
    public void RopeTakesTwoGrass()
    {
        Play("tap NewGame\nwait 1\ntap InventoryButton\ntap Tab2\ntap Rope");
        Assert.Equal("Res0 [Grass] \"0/2\"", Element("Res0"));
        // One grass is not enough for a rope.
        Inventory.AddItem(11, 1);
        Play("tap Craft");
        Assert.Equal(0, Inventory.ropeCount);
        // With three grass, one Craft makes one rope and leaves one grass, shown as 1/2.
        Inventory.AddItem(11, 2);
        Play("tap Craft");
        Assert.Equal(1, Inventory.ropeCount);
        Assert.Equal(1, Inventory.grassCount);
        Assert.Equal("Res0 [Grass] \"1/2\"", Element("Res0"));
    }

    [Fact]
    public void PauseAsksAndYesReturnsToTheMenuWithTheSave()
    {
        // The pause question hides the HUD, so HpBar is gone until No closes it.
        Play("tap NewGame\nwait 1\ntap MenuButton");
        Assert.Null(Element("HpBar"));
        Play("tap No");
        Assert.NotNull(Element("HpBar"));
        // Yes loads Menu within 1.2 s, and No answers the rate question; Continue then shows
        // because the save was kept.
        Play("tap MenuButton\ntap Yes\nwait 1.2\ntap No");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Element("Continue"));
    }
}
