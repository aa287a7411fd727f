// The host's scenes, built in code: "Menu" here, "Game" in the GameScene files. Each object, tag,
// name, field and prefab that the scripts read; nothing no script needs.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static partial class Scenes
{
    public static void Build(string name)
    {
        // Any name other than "Menu" builds the Game scene.
        if (name == "Menu")
        {
            Menu();
        }
        else
        {
            Game();
        }
    }

    static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject o = new GameObject(name);
        // Parenting with worldPositionStays false and then setting localPosition makes position
        // relative to the parent, or world position when parent is null.
        o.transform.SetParent(parent, false);
        o.transform.localPosition = position;
        return o;
    }

    static GameObject Prefab(string name)
    {
        return Engine.AsPrefab(new GameObject(name));
    }

    static Collider Box(GameObject o, Vector3 size, bool trigger, string tag)
    {
        // Box adds a Collider and returns it so callers can disable it. A null tag leaves the
        // object's tag as it was.
        Collider c = o.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = trigger;
        if (tag != null)
        {
            o.tag = tag;
        }
        return c;
    }

    static Rigidbody Body(GameObject o, bool kinematic)
    {
        Rigidbody body = o.AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        return body;
    }

    static ParticleSystem Particles(GameObject o, float duration, bool playOnAwake)
    {
        ParticleSystem p = o.AddComponent<ParticleSystem>();
        p.duration = duration;
        p.playOnAwake = playOnAwake;
        return p;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // UI objects get a RectTransform, which is how Host.World tells them apart from world
        // roots.
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent, false);
        return o;
    }

    static Image Img(string name, Transform parent, string sprite)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        // A null sprite name loads nothing and leaves the image without a sprite.
        image.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return image;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, MonoBehaviour target, string method, object argument = null)
    {
        // Every button is built on an Image, so it counts as UI for Host. Its target, method name
        // and optional argument are stored as given.
        Button b = Img(name, parent, null).gameObject.AddComponent<Button>();
        b.target = target;
        b.method = method;
        b.argument = argument;
        return b;
    }

    static AudioClip[] Clips(int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            // Clips are named clip0, clip1 and so on.
            clips[i] = new AudioClip { name = "clip" + i };
        }
        return clips;
    }

    static void Menu()
    {
        GameObject canvas = Ui("MenuCanvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<Animator>();
        MenuController menu = canvas.AddComponent<MenuController>();
        menu.menuLayer = Ui("MenuLayer", canvas.transform);
        Btn("NewGame", menu.menuLayer.transform, menu, "OnNewGame");
        menu.continueBtn = Btn("Continue", menu.menuLayer.transform, menu, "OnContinueGame").gameObject;
        // Continue starts inactive, and so do the question layer and the banner button. The
        // loading image starts disabled.
        menu.continueBtn.SetActive(false);
        Btn("Quit", menu.menuLayer.transform, menu, "OnQuit");
        menu.questLayer = Ui("QuestLayer", canvas.transform);
        menu.questText = Txt("Question", menu.questLayer.transform, "");
        Btn("Yes", menu.questLayer.transform, menu, "QuestYes");
        Btn("No", menu.questLayer.transform, menu, "QuestNo");
        menu.questLayer.SetActive(false);
        menu.loadingImage = Img("Loading", canvas.transform, "Loading");
        menu.loadingImage.enabled = false;

        GameObject bannerLayer = Ui("Banner", canvas.transform);
        BannerController banner = bannerLayer.AddComponent<BannerController>();
        banner.banners = new[] { Resources.Load<Sprite>("Banner0"), Resources.Load<Sprite>("Banner1") };
        banner.urls = new[] { "https://example.com/banner0", "https://example.com/banner1" };
        Button bannerButton = Btn("BannerButton", bannerLayer.transform, banner, "GoApp");
        banner.bannerIcon = bannerButton.GetComponent<Image>();
        bannerButton.gameObject.SetActive(false);

        // The menu builds its own building prefabs and a GameController at the origin, marked as
        // the menu one.
        GameObject[] prefabs = BuildingPrefabs();
        GameController game = GameControllerObject(Vector3.zero, prefabs);
        game.menu = true;
        game.menuPrefabs = prefabs;

        // The menu shark gets the Foundation prefab as its debris and no splash.
        Shark(true, prefabs[0], null);

        // The menu camera sits 6 up and 14 back, tilted 20° down, and is tagged MainCamera.
        GameObject camera = Obj("Camera", null, new Vector3(0, 6, -14));
        camera.transform.localEulerAngles = new Vector3(20, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<TempCameraMove>().speed = 5;
    }

    /// <summary>GameController with the item database and its three start foundations.</summary>
    static GameController GameControllerObject(Vector3 position, GameObject[] prefabs)
    {
        GameObject o = Obj("GameController", null, position);
        o.tag = "GameController";
        GameController game = o.AddComponent<GameController>();
        o.AddComponent<ItemDatabase>();
        game.startBase = new BuildingController[3];
        for (int i = 0; i < 3; i++)
        {
            // The three root copies of the foundation sit at x = −2, 0 and 2. At a width of 2 they
            // lie edge to edge, and their positions ignore the GameController's own position.
            game.startBase[i] = Instantiate(prefabs[0], new Vector3(2 * i - 2, 0, 0)).GetComponent<BuildingController>();
        }
        return game;
    }

    /// <summary>A scene copy of a prefab: its hierarchy and fields, at a place, out of prefab mode.</summary>
    static GameObject Instantiate(GameObject prefab, Vector3 position)
    {
        GameObject o = UnityEngine.Object.Instantiate(prefab, position, prefab.transform.rotation);
        // The copy keeps the prefab's rotation and is renamed to the prefab's name, so Host finds
        // it by that plain name.
        o.name = prefab.name;
        return o;
    }

    /// <summary>The shark with its tracker and four circuits around the raft; sleeps 10 s first.</summary>
    static SharkController Shark(bool menu, GameObject debris, GameObject splash)
    {
        // The shark starts 60 units out on −x with a 1.2 × 1 × 1.2 trigger box. Its Body child is
        // rolled −90° about z, and its skin renderer starts disabled.
        GameObject o = Obj("Shark", null, new Vector3(-60, -2.37f, 2));
        o.tag = "Shark";
        Box(o, new Vector3(1.2f, 1, 1.2f), true, "Shark");
        o.AddComponent<Animator>();
        o.AddComponent<AudioSource>();
        WaypointProgressTracker tracker = o.AddComponent<WaypointProgressTracker>();
        SharkController shark = o.AddComponent<SharkController>();
        shark.menu = menu;
        shark.speed = 3;
        shark.clips = Clips(2);
        shark.woodPrefab = debris;
        shark.slpashPrefab = splash;
        shark.body = Obj("Body", o.transform, Vector3.zero).transform;
        shark.body.localEulerAngles = new Vector3(0, 0, -90);
        shark.skin = Obj("Skin", shark.body, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        shark.skin.enabled = false;
        shark.waypointer = new WaypointCircuit[4];
        for (int c = 0; c < 4; c++)
        {
            GameObject circuit = Obj("Circuit" + c, null, Vector3.zero);
            shark.waypointer[c] = circuit.AddComponent<WaypointCircuit>();
            // Circuit c has radius 8 + 2c, giving 8, 10, 12 and 14. Its eight waypoints lie 45°
            // apart at y = −1.5; for example c = 1, i = 2 gives (0, −1.5, 10).
            float radius = 8 + 2 * c;
            for (int i = 0; i < 8; i++)
            {
                float a = i * Mathf.PI / 4;
                Obj("Waypoint" + i, circuit.transform, new Vector3(radius * Mathf.Cos(a), -1.5f, radius * Mathf.Sin(a)));
            }
        }
        // The tracker starts on the innermost circuit.
        tracker.circuit = shark.waypointer[0];
        return shark;
    }
}
