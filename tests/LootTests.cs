// Loot at sea through the Game scene: drifting pickups, Take, hook, rod, throwing away, swimming,
// rewards, the supply chest and splashes.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class LootTests : SceneTest
{
    /// <summary>
    /// Invariant culture keeps a decimal point in command numbers whatever the machine's locale is.
    /// </summary>
    static string F(float v)
    {
        return v.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One line per root object, as the host's world command prints it.
    /// </summary>
    List<string> World()
    {
        return Printed("world");
    }

    /// <summary>The positions of the root clones of a prefab, as `world` prints them.</summary>
    List<Vector3> Clones(string prefab)
    {
        // A matching line looks like "Plank(Clone) (1.5, 0.2, -39.8)".
        List<Vector3> found = new List<Vector3>();
        foreach (string line in World())
        {
            if (line.StartsWith(prefab + "(Clone) ("))
            {
                // Skipping the prefab name and the 9 characters of "(Clone) (" and trimming the
                // last ")" leaves "1.5, 0.2, -39.8", which is split into the three coordinates.
                string[] p = line.Substring(prefab.Length + 9).TrimEnd(')').Split(", ");
                found.Add(new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture)));
            }
        }
        return found;
    }

    /// <summary>Waits, a second at a time, until a clone of the prefab drifts in; where it is.</summary>
    Vector3 Await(string prefab, float seconds)
    {
        // Looks before each wait, so a clone that is already there returns at once; there are at
        // most `seconds` looks, each followed by one second of play.
        for (float t = 0; t < seconds; t++)
        {
            List<Vector3> found = Clones(prefab);
            if (found.Count > 0)
            {
                return found[0];
            }
            Play("wait 1");
        }
        // Assert.Fail throws, so the return below it is never reached.
        Assert.Fail("no " + prefab + " came");
        return Vector3.zero;
    }

    /// <summary>Swims up to the pickup, looks at it and taps Take.</summary>
    void Take(Vector3 at)
    {
        // Stands one unit up and 2 units past the pickup along z, looks at the pickup's position,
        // waits 0.02 s, then taps Take.
        Play("goto " + F(at.x) + " 1 " + F(at.z + 2) + "\nlook " + F(at.x) + " 0 " + F(at.z) + "\nwait 0.02\ntap Take\nwait 0.1");
    }

    InventoryController Inventory()
    {
        return Find<InventoryController>("Inventory");
    }

    [Fact]
    public void PickupsAppearUpstreamDriftDownAndVanishPastZ50()
    {
        Play("tap NewGame\nwait 1");
        List<Vector3> first = new List<Vector3>();
        // The first listing, right after the load, holds one to six pickups, all just spawned
        // between z -40 and -39.3.
        foreach (string prefab in new[] { "Plank", "Leaves", "Metal", "Barrel", "BonusBarrel" })
        {
            first.AddRange(Clones(prefab));
        }
        Assert.InRange(first.Count, 1, 6);
        Assert.All(first, p => Assert.InRange(p.z, -40f, -39.3f));

        // After 300 s none of the first pickups is left: no world line holds their x printed to
        // two decimals.
        Play("wait 300");
        List<string> world = World();
        Assert.All(first, p => Assert.DoesNotContain(world, line => line.Contains("(" + p.x.ToString("F2", CultureInfo.InvariantCulture) + ", ")));
        List<Vector3> now = new List<Vector3>();
        foreach (string prefab in new[] { "Plank", "Leaves", "Metal" })
        {
            now.AddRange(Clones(prefab));
        }
        // More keep coming; all of them stay between z -40 and 50, and some have drifted past z 0.
        Assert.True(now.Count > 10);
        Assert.All(now, p => Assert.InRange(p.z, -40f, 50f));
        Assert.Contains(now, p => p.z > 0);
    }

    [Fact]
    public void TakingAPickupGivesItsResourceAndAPopupThatGoesAway()
    {
        // Four seconds give the first pickups time to come near.
        Play("tap NewGame\nwait 4");
        // Each pair is a pickup prefab and the resource it gives, as named on its popup.
        foreach (string[] kind in new[] { new[] { "Plank", "Wood" }, new[] { "Leaves", "Grass" }, new[] { "Metal", "Metall" } })
        {
            Take(Await(kind[0], 60));
            // The popup carries the resource's icon, its name and "+1".
            Assert.Contains(Show(), line => line.StartsWith("Popup(Clone)") && line.EndsWith("[" + kind[1] + "] \"" + kind[1] + "\" \"+1\""));
        }
        Assert.Equal(1, Inventory().woodCount);
        Assert.Equal(1, Inventory().grassCount);
        Assert.Equal(1, Inventory().metallCount);
        // The popups are gone 3.5 s later.
        Play("wait 3.5");
        Assert.DoesNotContain(Show(), line => line.StartsWith("Popup"));
    }

    [Fact]
    public void ABarrelGivesTwoOrThreeResourceStacks()
    {
        Play("tap NewGame\nwait 4");
        // A barrel can take up to 120 s to appear.
        Take(Await("Barrel", 120));
        // A barrel gives 2 or 3 resource stacks, one popup each, and 2 to 6 resources in all.
        List<string> popups = Show().FindAll(line => line.StartsWith("Popup") && (line.Contains("[Wood]") || line.Contains("[Grass]") || line.Contains("[Metall]")));
        Assert.InRange(popups.Count, 2, 3);
        InventoryController inventory = Inventory();
        Assert.InRange(inventory.woodCount + inventory.grassCount + inventory.metallCount, 2, 6);
    }

    [Fact]
    public void TheHookCatchesADriftingPickupAndReelsItIn()
    {
        // Tapping slot0 equips the hook.
        Play("tap NewGame\nwait 1\ntap slot0\nwait 1");
        Vector3 plank = Await("Plank", 60);
        // Stands 0.3 beside the plank and 5 units further along z, the way pickups drift, and aims
        // back along its path toward z - 10.
        Play("goto " + F(plank.x + 0.3f) + " 1 " + F(plank.z + 5) + "\nlook " + F(plank.x) + " 1.6 " + F(plank.z - 10));
        // A short 0.2 s press throws the hook; landing on water makes exactly one splash.
        Play("press Attack\nwait 0.2\nrelease Attack\nwait 1");
        Assert.Single(Clones("Splash"));
        // Twelve seconds let the plank drift onto the hook; a one-second press then reels it in,
        // giving 1 wood, and the hook leaves the world and is no longer on water.
        Play("wait 12\npress Attack\nwait 1\nrelease Attack\nwait 0.1");
        Assert.Equal(1, Inventory().woodCount);
        Assert.DoesNotContain(World(), line => line.StartsWith("Hook "));
        Assert.False(Find<PlayerController>("Player").hook.GetComponent<HookController>().onwater);
    }

    [Fact]
    public void AHookThatHitsTheRaftComesBack()
    {
        // Aimed at x 10 across the raft, the hook finds no water: "nowater" is logged and the hook
        // comes back without staying dropped.
        Play("tap NewGame\nwait 1\ntap slot0\nwait 1\nlook 10 1.6 0\npress Attack\nwait 0.1\nrelease Attack\nwait 1");
        Assert.Contains("Warning: nowater", output);
        Assert.DoesNotContain(World(), line => line.StartsWith("Hook "));
        Assert.False(Find<PlayerController>("Player").hook.GetComponent<HookController>().droped);
    }

    [Fact]
    public void TheRodCatchesAFishOnlyAfterABite()
    {
        // The supply chest gives the resources for a fishing rod, which is then crafted.
        Play("tap NewGame\nwait 1\nlook SupplyChest\nwait 0.02\ntap Take\ntap InventoryButton\ntap FishingRod\ntap Craft");
        // The rod's slot name is read from its line, so the drag below works wherever the rod
        // landed.
        string rod = Show().Find(line => line.StartsWith("slot") && line.Contains("[Fishing Rod]")).Split(' ')[0];
        Play("drag " + rod + " slot1\ntap InventoryButton\ntap slot1\nwait 1\nlook 0 1.6 10");
        // Holding Attack for 1.5 s casts, and one bobber floats.
        Play("press Attack\nwait 1.5");
        Assert.Single(Clones("Bobber"));
        // Pressing again after 0.5 s pulls the bobber in before any bite, so no item 22 is caught.
        Play("press Attack\nwait 0.5");
        Assert.Empty(Clones("Bobber"));
        Assert.DoesNotContain(Inventory().Items, item => item.itemId == 22);

        // Cast, then wait 11.5 s; the next press pulls in one item 22.
        Play("press Attack\nwait 11.5\npress Attack\nwait 0.5");
        Assert.Empty(Clones("Bobber"));
        Assert.Contains(Inventory().Items, item => item.itemId == 22 && item.itemValue == 1);
    }

    [Fact]
    public void AThrownAwayItemLandsOnTheRaftToBeTakenBackOrSinksInTheSea()
    {
        Play("tap NewGame\nwait 1\nlook SupplyChest\nwait 0.02\ntap Take");
        // From x -2, facing along +x, dragging slot3 onto the background throws away its 10 wood
        // (30 → 20) as a DropBarrel that lands within x -3..3 and y 0..1.
        Play("goto -2 1 0\nlook 10 1.6 0\ndrag slot3 Background\nwait 1.5");
        Assert.Equal(20, Inventory().woodCount);
        Vector3 barrel = Assert.Single(Clones("DropBarrel"));
        Assert.InRange(barrel.x, -3f, 3f);
        Assert.InRange(barrel.y, 0f, 1f);
        // Taking the barrel back brings wood to 30 and removes it.
        Play("goto 0 1 0\nlook " + F(barrel.x) + " " + F(barrel.y) + " " + F(barrel.z) + "\nwait 0.02\ntap Take\nwait 0.1");
        Assert.Equal(30, Inventory().woodCount);
        Assert.Empty(Clones("DropBarrel"));

        // Thrown toward z -10, the barrel is gone within 3 s and the 10 wood with it.
        Play("look 0 1.6 -10\ndrag slot3 Background\nwait 3");
        Assert.Equal(20, Inventory().woodCount);
        Assert.Empty(Clones("DropBarrel"));
    }

    [Fact]
    public void SwimmingDrainsBreathThenHealthAndRefillsOutOfTheSea()
    {
        // At z 10, below the surface, the breath bar shows and Jump is hidden; at z 2 Jump shows.
        Play("tap NewGame\nwait 1\ngoto 0 -0.5 10\nwait 0.1");
        PlayerController player = Find<PlayerController>("Player");
        Assert.NotNull(Element("BreathBar"));
        Assert.Null(Element("Jump"));
        Play("goto 0 -0.5 2\nwait 0.1");
        Assert.NotNull(Element("Jump"));
        // Eight seconds underwater use up the breath and start taking health.
        Play("wait 8");
        Assert.True(player.currHp < 100);
        // Out of the water the breath bar hides, underwaterBar refills to 1, and health stops
        // falling.
        Play("goto 0 1 0\nwait 1.1");
        float hp = player.currHp;
        Assert.Null(Element("BreathBar"));
        Assert.Equal(1, player.underwaterBar.fillAmount);
        Play("wait 1");
        Assert.Equal(hp, player.currHp);
    }

    [Fact]
    public void WatchingTheBonusVideoGivesResourcesAndSkipsTheInterstitial()
    {
        Play("tap NewGame\nwait 1");
        // A bonus barrel can take up to 150 s to appear; taking it asks whether to watch the
        // rewarded video.
        Take(Await("BonusBarrel", 150));
        Assert.NotNull(Element("RewardQuestion"));
        Play("tap Watch");
        Assert.Contains("Advertisement: rewardedVideo shown", output);
        Assert.Null(Element("RewardQuestion"));
        InventoryController inventory = Inventory();
        // Watching gives 3 to 7 of each of the four resources.
        foreach (int count in new[] { inventory.grassCount, inventory.metallCount, inventory.woodCount, inventory.ropeCount })
        {
            Assert.InRange(count, 3, 7);
        }
        // Plays until Time.time reaches 163; after the reward, no interstitial is shown.
        Play("wait " + F(163 - Time.time));
        Assert.DoesNotContain("Advertisement: video shown", output);
    }

    [Fact]
    public void NoClosesTheBonusQuestionAndTheInterstitialShowsAt160()
    {
        Play("tap NewGame\nwait 1");
        Take(Await("BonusBarrel", 150));
        Play("tap No");
        Assert.Null(Element("RewardQuestion"));
        // No gives nothing, so rope stays at 0.
        Assert.Equal(0, Inventory().ropeCount);
        // The Game scene loads 0.6 s after NewGame.
        Play("wait " + F(160 - Time.time));
        // Until Time.time reaches 160 there is no interstitial; within 1.5 s after that, exactly
        // one.
        Assert.DoesNotContain("Advertisement: video shown", output);
        Play("wait 1.5");
        Assert.Single(output.FindAll(line => line == "Advertisement: video shown"));
    }

    [Fact]
    public void TheSupplyChestGivesThirtyOfEachResource()
    {
        // The supply chest gives 30 of each resource and is removed from the world.
        Play("tap NewGame\nwait 1\nlook SupplyChest\nwait 0.02\ntap Take\nwait 0.1");
        InventoryController inventory = Inventory();
        Assert.Equal(new[] { 30, 30, 30, 30 }, new[] { inventory.grassCount, inventory.metallCount, inventory.woodCount, inventory.ropeCount });
        Assert.DoesNotContain(World(), line => line.StartsWith("SupplyChest"));
    }

    [Fact]
    public void SplashesVanishWhenTheirParticlesEnd()
    {
        // A hook thrown toward z 10 splashes once; the splash is removed about a second later.
        Play("tap NewGame\nwait 1\ntap slot0\nwait 1\nlook 0 1.6 10\npress Attack\nwait 0.3\nrelease Attack\nwait 1");
        Assert.Single(Clones("Splash"));
        Play("wait 1");
        Assert.Empty(Clones("Splash"));
    }
}
