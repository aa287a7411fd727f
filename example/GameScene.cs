// The "Game" scene's core: GameController upstream, the start raft, the sea, the player with its
// hands and tools, and the canvas with inventory, bars, crafting, hammer tab, pause and reward.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These static fields are shared by the partial Scenes files. Game fills them in its call
    /// order, and Loot, Raft and CanvasObject read them.
    /// </summary>
    static GameController game;
    static PlayerController player;
    static CanvasController canvas;
    static InventoryController inventory;
    static ItemDatabase database;
    static GameObject splashPrefab;

    /// <summary>
    /// Window loads these four names, in this order, into each item window's resEx sprites.
    /// </summary>
    static readonly string[] ResourceSprites = { "Wood", "Rope", "Metall", "Grass" };

    static void Game()
    {
        // The order of these steps matters. The prefabs come first because GameControllerObject
        // copies prefabs[0]. Game exists before PlayerObject sets game.ptroller, and the splash is
        // made before the hook and Loot use it. PlayerObject must precede CanvasObject, which
        // reads player.rod. CanvasObject precedes Loot, which needs inventory.backgroundSlot, and
        // Loot precedes Raft, which needs game.pickups.
        GameObject[] prefabs = BuildingPrefabs();
        game = GameControllerObject(new Vector3(0, 0, -40), prefabs);
        game.gameObject.AddComponent<CraftController>();
        database = game.GetComponent<ItemDatabase>();

        GameObject sea = Obj("Sea", null, new Vector3(0, -50, 0));
        // The sea is a 2000 × 100 × 2000 trigger centred at y = −50, so its top face lies at y =
        // 0.
        Box(sea, new Vector3(2000, 100, 2000), true, "Water");
        sea.AddComponent<MirrorReflection>();

        splashPrefab = Prefab("Splash");
        // Splash is a prefab whose particles last 1 s and play on awake, with a ParticleDestroyer
        // added.
        Particles(splashPrefab, 1, true);
        splashPrefab.AddComponent<ParticleDestroyer>();

        PlayerObject(prefabs);
        CanvasObject();
        Loot();
        Raft();
    }

    static void PlayerObject(GameObject[] prefabs)
    {
        GameObject o = Obj("Player", null, new Vector3(0, 1, 0));
        o.tag = "Player";
        // The player gets a 0.6 × 1.8 × 0.6 box and a kinematic body.
        Box(o, new Vector3(0.6f, 1.8f, 0.6f), false, "Player");
        Body(o, true);
        player = o.AddComponent<PlayerController>();
        game.ptroller = player;
        player.asource = o.AddComponent<AudioSource>();
        // The player gets six numbered clips, clip0 to clip5.
        player.clips = Clips(6);
        player.buildings = prefabs;
        // Read against ItemNames, these ids are Foundation, Pillart, Ladder, Floor, Wall, Window,
        // Net, Chest, CookingStation, WaterPurifier, Cropplot and TreeCropplot. That is the same
        // order as BuildingPrefabs, so entry k pairs with player.buildings[k].
        player.buildinsId = new[] { 15, 16, 17, 18, 19, 20, 10, 5, 6, 7, 8, 9 };
        // A value of −1 means that hand holds nothing.
        player.currItemRight = -1;
        player.currItemLeft = -1;

        GameObject eye = Obj("PlayerCamera", o.transform, new Vector3(0, 0.6f, 0));
        // The eye camera is tagged MainCamera. Host.Look turns it through Camera.main.
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        // BuildPlace is a marker 3 units ahead of the eye and moves with it.
        player.buildPlace = Obj("BuildPlace", eye.transform, new Vector3(0, 0, 3));

        player.rightHand = Obj("RightHand", eye.transform, new Vector3(0.3f, -0.3f, 0.4f)).transform;
        player.leftHand = Obj("LeftHand", eye.transform, new Vector3(-0.3f, -0.3f, 0.4f)).transform;
        player.rightAnimator = player.rightHand.gameObject.AddComponent<Animator>();
        player.leftAnimator = player.leftHand.gameObject.AddComponent<Animator>();
        string[] tools = { "HookTool", "Hammer", "Axe", "Rod", "Tincan", "Spear" };
        player.rightItems = new GameObject[tools.Length];
        for (int i = 0; i < tools.Length; i++)
        {
            player.rightItems[i] = Obj(tools[i], player.rightHand, Vector3.zero);
            player.rightItems[i].SetActive(false);
        }
        // These ids pair by index with the tools above, and through ItemNames they name Hook,
        // Hammer, Axe, FishingRod, Tincan and Spear. Every tool object starts inactive.
        player.rightId = new[] { 0, 1, 2, 4, 21, 3 };
        // The left hand gets empty arrays, so it has no items.
        player.leftItems = new GameObject[0];
        player.leftId = new int[0];

        // The hook sits 0.3 ahead on HookTool with a kinematic body and a trigger box. Its
        // Splashes child has a particle system lasting 1000 and starts inactive.
        GameObject hook = Obj("Hook", player.rightItems[0].transform, new Vector3(0, 0, 0.3f));
        HookController hc = hook.AddComponent<HookController>();
        hc.splash = splashPrefab;
        Body(hook, true);
        Box(hook, new Vector3(0.3f, 0.3f, 0.3f), true, null);
        hook.AddComponent<LineRenderer>();
        Obj("HookBody", hook.transform, Vector3.zero);
        GameObject splashes = Obj("Splashes", hook.transform, Vector3.zero);
        Particles(splashes, 1000, false);
        splashes.SetActive(false);
        player.hook = hook;

        // rightItems[3] is "Rod". Its bobber spawns from RodTip, and Loot later sets its
        // bobberPrefab.
        player.rod = player.rightItems[3].AddComponent<RodController>();
        player.rod.spawnBobber = Obj("RodTip", player.rightItems[3].transform, new Vector3(0, 0.5f, -1)).transform;
        player.rod.force = 6;
        player.splash = splashPrefab;
    }

    /// <summary>
    /// Hidden returns its argument so a builder call can be hidden and stored in one expression.
    /// </summary>
    static GameObject Hidden(GameObject o)
    {
        o.SetActive(false);
        return o;
    }

    static Image Bar(string name, Transform parent, float fill)
    {
        // Each bar uses a sprite with the same name as its object.
        Image bar = Img(name, parent, name);
        bar.fillAmount = fill;
        return bar;
    }

    static void CanvasObject()
    {
        GameObject root = Ui("Canvas", null);
        Transform c = root.transform;
        root.AddComponent<Canvas>();
        canvas = root.AddComponent<CanvasController>();
        ItemLayerController window = root.AddComponent<ItemLayerController>();
        canvas.player = player;
        canvas.ctroller = game.GetComponent<CraftController>();
        canvas.database = database;
        player.ctoller = canvas;

        player.hpBar = Bar("HpBar", c, 1);
        player.foodBar = Bar("FoodBar", c, 1);
        player.drinkBar = Bar("DrinkBar", c, 1);
        // The breath bar starts disabled and the force bar starts at fill 0.
        player.underwaterBar = Bar("BreathBar", c, 1);
        player.underwaterBar.enabled = false;
        player.forceBar = Bar("ForceBar", c, 0);
        player.blood = Img("Blood", c, "Blood");
        // The blood overlay starts dark red at alpha 0, so it is invisible.
        player.blood.color = new Color(0.6f, 0, 0, 0);
        canvas.cross = Img("Cross", c, "Cross");
        player.infoText = Txt("InfoText", c, "");
        player.infoText.enabled = false;
        // Each of these buttons starts inactive. Their method names and arguments go to Btn, and
        // Cancel passes true.
        player.takeButton = Hidden(Btn("Take", c, player, "TakeLoot").gameObject);
        player.jumpButton = Hidden(Btn("Jump", c, null, null).gameObject);
        // Argument 3 matches canvas.itemLayers[3], the hammer tab set further down. The craft tabs
        // pass 0 to 2 for their own layers.
        player.hammerButton = Hidden(Btn("HammerButton", c, canvas, "ChangeLayer", 3).gameObject);
        player.rotateButton = Hidden(Btn("Rotate", c, player, "OnRotateBuild").gameObject);
        player.cancelBuildBtn = Hidden(Btn("Cancel", c, player, "CancelBuild", true).gameObject);
        player.chestButton = Hidden(Btn("ChestButton", c, player, "OnOpenChest").gameObject);
        player.buildingPlace = Hidden(Txt("BuildingPlace", c, "Place the building").gameObject);
        canvas.inventoryBtn = Btn("InventoryButton", c, canvas, "OnOpenInventory").GetComponent<Image>();
        canvas.inventoryIcon = new[] { Resources.Load<Sprite>("InventoryClosed"), Resources.Load<Sprite>("InventoryOpen") };
        // inventoryIcon[0] is the closed sprite, shown first.
        canvas.inventoryBtn.sprite = canvas.inventoryIcon[0];
        Btn("MenuButton", c, canvas, "OnMenu");

        GameObject touch = Img("TouchLayer", c, null).gameObject;
        GameObject background = Img("Background", c, null).gameObject;
        // The background image starts disabled. Loot attaches a BackgroundSlot to it.
        background.GetComponent<Image>().enabled = false;
        Transform hotbar = Ui("Hotbar", c).transform;
        Transform statusBar = Ui("StatusBar", c).transform;

        // The inventory has its own Canvas, which starts disabled. Host.Visible therefore treats
        // everything under it as hidden until the Canvas is enabled.
        GameObject inv = Ui("Inventory", c);
        inv.tag = "Inventory";
        canvas.inventoryLayer = inv.AddComponent<Canvas>();
        canvas.inventoryLayer.enabled = false;
        inventory = inv.AddComponent<InventoryController>();
        player.inventory = inventory;
        player.rod.inventory = inventory;
        window.itroller = inventory;
        inventory.player = player;
        inventory.hotbarLayer = hotbar;
        inventory.inventoryLayer = inv.transform;
        inventory.canvas = (RectTransform)c;
        inventory.statusBar = (RectTransform)statusBar;
        inventory.touchLayer = touch.GetComponent<Image>();
        inventory.backgroundSlot = background.GetComponent<Image>();
        inventory.slotPrefab = SlotPrefab();
        inventory.upItemPrefab = PopupPrefab();
        Image drag = Img("DragItem", c, null);
        Txt("DragName", drag.transform, "");
        Txt("DragDesc", drag.transform, "");
        inventory.dragItemGameObject = Hidden(drag.gameObject);

        canvas.craftLayer = Ui("CraftLayer", c);
        // The array has four entries: the three craft tabs at 0 to 2, and the hammer tab at index
        // 3.
        canvas.itemLayers = new GameObject[4];
        // Each tab's buttons are named by ItemNames[id] and pass id to ChangeItem. Tab 0 is the
        // tools, tab 1 holds Chest through Net, and tab 2 holds Rope.
        int[][] tabs = { new[] { 0, 1, 2, 3, 4, 21 }, new[] { 5, 6, 7, 8, 9, 10 }, new[] { 14 } };
        for (int t = 0; t < 3; t++)
        {
            Btn("Tab" + t, canvas.craftLayer.transform, canvas, "ChangeLayer", t);
            canvas.itemLayers[t] = Ui("ItemLayer" + t, canvas.craftLayer.transform);
            foreach (int id in tabs[t])
            {
                Btn(ItemNames[id], canvas.itemLayers[t].transform, canvas, "ChangeItem", id);
            }
            // Only the first tab's item layer starts active.
            canvas.itemLayers[t].SetActive(t == 0);
        }
        canvas.layerWithItem = Ui("ItemWindow", canvas.craftLayer.transform);
        Window(window, canvas.layerWithItem.transform, true);
        Btn("Craft", canvas.layerWithItem.transform, canvas, "CraftBtn");
        canvas.layerWithItem.SetActive(false);
        // The item window and then the whole craft layer start inactive.
        canvas.craftLayer.SetActive(false);

        GameObject hammerTab = Ui("HammerTab", c);
        canvas.itemLayers[3] = hammerTab;
        canvas.hammerL = hammerTab.AddComponent<ItemLayerController>();
        canvas.hammerL.hammer = true;
        // Id 15 is the first hammer button, Foundation. Id 32 in the list below is Repair.
        canvas.hammerL.currId = 15;
        canvas.hammerL.itroller = inventory;
        player.hammerILtroller = canvas.hammerL;
        Window(canvas.hammerL, hammerTab.transform, false);
        foreach (int id in new[] { 15, 16, 17, 18, 19, 20, 32 })
        {
            Btn(ItemNames[id], hammerTab.transform, canvas.hammerL, "HammerUpdate", id);
        }
        hammerTab.SetActive(false);

        // The pause, reward and end screens are separate root objects, each with its own Canvas.
        GameObject pause = Ui("PauseLayer", null);
        pause.AddComponent<Canvas>();
        Txt("PauseQuestion", pause.transform, "Back to the menu?");
        Btn("Yes", pause.transform, canvas, "Yes");
        Btn("No", pause.transform, canvas, "No");
        canvas.pauseLayer = Hidden(pause);

        GameObject reward = Ui("RewardLayer", null);
        reward.AddComponent<Canvas>();
        Txt("RewardQuestion", reward.transform, "Watch a video for a bonus?");
        Btn("Watch", reward.transform, canvas, "ShowRewardedAd");
        Btn("No", reward.transform, canvas, "OnNoBonus");
        canvas.rewardLayer = Hidden(reward);

        GameObject end = Ui("EndCanvas", null);
        end.AddComponent<Canvas>();
        canvas.endCanvasAnimator = end.AddComponent<Animator>();
    }

    /// <summary>Item names as tap names: the database's names without spaces.</summary>
    static readonly string[] ItemNames =
    {
        "Hook", "Hammer", "Axe", "Spear", "FishingRod", "Chest", "CookingStation", "WaterPurifier", "Cropplot",
        "TreeCropplot", "Net", "Grass", "Metall", "Wood", "Rope", "Foundation", "Pillart", "Ladder", "Floor", "Wall",
        "Window", "Tincan", "Fish", "CookedFish", "SharkMeat", "CookedSharkMeat", "Potato", "CookedPotato",
        "TincanWithSaltWater", "TincanWithDrinkableWater", "PalmSeed", "Coconut", "Repair"
    };

    /// <summary>An item window: icon, name (and for crafting description and type), three resource lines.</summary>
    static void Window(ItemLayerController layer, Transform parent, bool details)
    {
        // Only the crafting window gets the description and type texts. The hammer window passes
        // false.
        layer.icon = Img("ItemIcon", parent, null);
        layer.itemName = Txt("ItemName", parent, "");
        if (details)
        {
            layer.itemDesc = Txt("ItemDesc", parent, "");
            layer.itemType = Txt("ItemType", parent, "");
        }
        // The window loads the four resource sprites but builds three resource lines. Each count
        // text is a child of its icon.
        layer.resEx = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            layer.resEx[i] = Resources.Load<Sprite>(ResourceSprites[i]);
        }
        layer.resIcon = new Image[3];
        layer.resCount = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            layer.resIcon[i] = Img("Res" + i, parent, null);
            layer.resCount[i] = Txt("ResCount" + i, layer.resIcon[i].transform, "");
        }
    }

    static GameObject SlotPrefab()
    {
        // Slot copies have their Button disabled, so Host.Tap refuses them unless it is enabled.
        GameObject slot = Engine.AsPrefab(new GameObject("Slot", typeof(RectTransform)));
        slot.AddComponent<Image>();
        SlotController sc = slot.AddComponent<SlotController>();
        Button b = slot.AddComponent<Button>();
        b.enabled = false;
        b.target = sc;
        b.method = "Select";
        sc.itemIcon = Img("Icon", slot.transform, null);
        sc.itemIcon.enabled = false;
        sc.itemValue = Txt("Value", slot.transform, "");
        sc.itemValue.enabled = false;
        return slot;
    }

    static GameObject PopupPrefab()
    {
        GameObject popup = Engine.AsPrefab(new GameObject("Popup", typeof(RectTransform)));
        popup.AddComponent<Image>();
        popup.AddComponent<PopupPickup>();
        // The popup's Animator maps its "Pick" event to "Destr".
        popup.AddComponent<Animator>().events["Pick"] = "Destr";
        Img("Icon", popup.transform, null);
        Txt("Name", popup.transform, "");
        Txt("Count", popup.transform, "");
        return popup;
    }
}
