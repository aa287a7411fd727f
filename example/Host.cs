// The host: starts the Menu scene, runs the frames and turns typed commands into a player's taps,
// drags, presses and moves (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Host
{
    /// <summary>
    /// The quit flag is set when Application.quitting fires. Run, Wait and Execute all stop on it.
    /// </summary>
    static bool quit;

    static Host()
    {
        Application.quitting += () => quit = true;
    }

    static void Print(string line)
    {
        Debug.output(line);
    }

    public static void Start()
    {
        // Start resets the engine, installs Scenes.Build as the scene builder, clears quit and
        // loads "Menu".
        Engine.Reset();
        Engine.sceneBuilder = Scenes.Build;
        quit = false;
        Engine.LoadScene("Menu");
    }

    public static void Run(TextReader input)
    {
        string line;
        // Run reads one command per line until the input ends, the game quits, or Execute returns
        // false.
        while (!quit && (line = input.ReadLine()) != null)
        {
            if (!Execute(line))
            {
                break;
            }
        }
    }

    /// <summary>Runs one command; false when the session ends.</summary>
    public static bool Execute(string line)
    {
        int hash = line.IndexOf('#');
        // A '#' starts a comment only at the line's start or after whitespace, so names like
        // "No#2" survive. For "tap No#2 # x" the first '#' is inside the name and nothing is cut.
        // The extra words "#" and "x" are then ignored, because tap reads only words[1].
        string[] words = (hash == 0 || hash > 0 && char.IsWhiteSpace(line[hash - 1]) ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // Blank and comment-only lines do nothing.
            return !quit;
        }
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "tap":
                    // Tap and drag call Engine.RunStarts first. Press, release and hold do not.
                    Engine.RunStarts();
                    Tap(words[1]);
                    break;
                case "drag":
                    Engine.RunStarts();
                    Drag(words[1], words[2]);
                    break;
                case "press":
                    CrossPlatformInputManager.SetButtonDown(words[1]);
                    break;
                case "release":
                    CrossPlatformInputManager.SetButtonUp(words[1]);
                    break;
                case "hold":
                    // During the wait the name stays in Input.held, and it is removed right after.
                    Input.held.Add(words[1]);
                    Wait(Number(words[2]));
                    Input.held.Remove(words[1]);
                    break;
                case "goto":
                    Player().position = Point(words, 1);
                    break;
                case "look":
                    // With three numbers, look aims at that point. Otherwise it aims at a visible
                    // object by name, and the always-true filter lets non-UI objects match too.
                    Look(words.Length > 2 ? Point(words, 1) : Find(words[1], o => true).transform.position);
                    break;
                case "show":
                    Show();
                    break;
                case "world":
                    World();
                    break;
                default:
                    Print("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception ex) when (ex is HostError || ex is IndexOutOfRangeException || ex is FormatException)
        {
            Print("refused: " + (ex is HostError ? ex.Message : "usage: " + line.Trim()));
        }
        return !quit;
    }

    class HostError : Exception
    {
        public HostError(string message) : base(message)
        {
        }
    }

    /// <summary>Runs the frames of S seconds, or until the game quits.</summary>
    static void Wait(float seconds)
    {
        // Wait runs round(seconds / deltaTime) steps. With a deltaTime of 0.02, "wait 1" runs 50
        // steps, and a zero or negative time runs none.
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !quit; i--)
        {
            Engine.Step();
        }
    }

    static float Number(string word)
    {
        // Parsing with the invariant culture means "0.5" always uses a decimal point.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector3 Point(string[] words, int from)
    {
        return new Vector3(Number(words[from]), Number(words[from + 1]), Number(words[from + 2]));
    }

    static Transform Player()
    {
        // The Menu scene has no object tagged Player, so goto and look refuse there.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            throw new HostError("no player in this scene");
        }
        return player.transform;
    }

    /// <summary>The movement controller's part: the player turns (yaw) and its camera tilts (pitch) toward the point.</summary>
    static void Look(Vector3 point)
    {
        Transform player = Player();
        Transform eye = Camera.main.transform;
        Vector3 d = point - eye.position;
        // Yaw is the compass angle from atan2(x, z). Pitch is negated because positive x rotation
        // tilts down: a point 1 up and 1 ahead gives pitch −45°, looking up. The body keeps only
        // yaw and the camera gets only pitch.
        float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
        float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
        player.rotation = Quaternion.Euler(0, yaw, 0);
        eye.localRotation = Quaternion.Euler(pitch, 0, 0);
    }

    /// <summary>Scene objects in hierarchy order, roots in creation order.</summary>
    static IEnumerable<GameObject> Walk()
    {
        // Walk is a depth-first pre-order walk: each object comes before its children, and the
        // roots come in Engine.Roots order.
        foreach (GameObject root in Engine.Roots())
        {
            foreach (GameObject o in Walk(root))
            {
                yield return o;
            }
        }
    }

    static IEnumerable<GameObject> Walk(GameObject o)
    {
        yield return o;
        for (int i = 0; i < o.transform.childCount; i++)
        {
            foreach (GameObject child in Walk(o.transform.GetChild(i).gameObject))
            {
                yield return child;
            }
        }
    }

    /// <summary>Active, under no disabled canvas, and its own graphic (if any) enabled.</summary>
    static bool Visible(GameObject o)
    {
        if (!o.activeInHierarchy)
        {
            return false;
        }
        Graphic g = o.GetComponent<Graphic>();
        if (g != null && !g.enabled)
        {
            return false;
        }
        // The loop starts at the object itself, so a disabled Canvas on the element also hides it.
        for (Transform t = o.transform; t != null; t = t.parent)
        {
            Canvas c = t.gameObject.GetComponent<Canvas>();
            if (c != null && !c.enabled)
            {
                return false;
            }
        }
        return true;
    }

    static bool IsUi(GameObject o)
    {
        return o.GetComponent<Graphic>() != null || o.GetComponent<Button>() != null;
    }

    /// <summary>The visible UI elements with their names made unique by #K.</summary>
    static List<KeyValuePair<string, GameObject>> Elements(Func<GameObject, bool> filter)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        List<KeyValuePair<string, GameObject>> list = new List<KeyValuePair<string, GameObject>>();
        foreach (GameObject o in Walk())
        {
            if (Visible(o) && (filter(o) || IsUi(o)))
            {
                // Names are numbered by how often they have been seen. Two visible "No" buttons
                // list as "No" and "No#2", and only objects passing the filter or IsUi are
                // counted.
                seen.TryGetValue(o.name, out int k);
                seen[o.name] = ++k;
                list.Add(new KeyValuePair<string, GameObject>(k == 1 ? o.name : o.name + "#" + k, o));
            }
        }
        return list;
    }

    static GameObject Find(string name, Func<GameObject, bool> filter)
    {
        foreach (KeyValuePair<string, GameObject> e in Elements(filter))
        {
            // "name#1" also finds the first match, even though that element is listed without a
            // suffix.
            if (e.Key == name || e.Key == name + "#1")
            {
                return e.Value;
            }
        }
        throw new HostError(name + " is not visible");
    }

    static void Tap(string name)
    {
        // With the filter returning false, only graphics and buttons can match.
        Button button = Find(name, o => false).GetComponent<Button>();
        if (button == null || !button.enabled)
        {
            throw new HostError(name + " is not an enabled button");
        }
        button.Click();
    }

    static void Drag(string from, string to)
    {
        IDragHandler source = Find(from, o => false).GetComponent<IDragHandler>();
        if (source == null)
        {
            throw new HostError(from + " can't be dragged");
        }
        // Drag puts the pointer at the screen centre and calls OnDrag on the source. It runs one
        // step before finding the target, so a target that appears during that step can still take
        // the drop.
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        source.OnDrag(new PointerEventData());
        Engine.Step();
        IDropHandler target = Find(to, o => false).GetComponent<IDropHandler>();
        if (target == null)
        {
            throw new HostError(to + " takes no drop");
        }
        target.OnDrop(new PointerEventData());
    }

    static string Describe(GameObject o)
    {
        string s = "";
        Text text = o.GetComponent<Text>();
        if (text != null && text.text != "")
        {
            s += " \"" + text.text + "\"";
        }
        Image image = o.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            s += " [" + image.sprite.name + "]";
        }
        // A fill is shown only when it rounds below 1 at two places. For example, 0.5 prints "
        // fill 0.50", while 0.996 prints nothing.
        if (image != null && Math.Round(image.fillAmount, 2) < 1)
        {
            s += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        return s;
    }

    static bool Folds(GameObject o)
    {
        return o.GetComponent<Button>() != null || o.GetComponent<Graphic>() != null;
    }

    /// <summary>One line a visible element; what lies inside an element with a graphic or button is folded into its line.</summary>
    static void Show()
    {
        foreach (KeyValuePair<string, GameObject> e in Elements(o => false))
        {
            bool inner = false;
            // An element with any Button or Graphic ancestor gets no line of its own. Its
            // ancestor's line absorbs it through the Walk below, which appends only visible parts.
            for (Transform t = e.Value.transform.parent; t != null; t = t.parent)
            {
                inner |= Folds(t.gameObject);
            }
            if (inner)
            {
                continue;
            }
            string line = e.Key + Describe(e.Value);
            foreach (GameObject part in Walk(e.Value))
            {
                if (part != e.Value && Visible(part))
                {
                    line += Describe(part);
                }
            }
            Print(line);
        }
    }

    static void World()
    {
        foreach (GameObject root in Engine.Roots())
        {
            // World lists only active roots that are not UI, that is, roots without a
            // RectTransform.
            if (root.activeInHierarchy && !(root.transform is RectTransform))
            {
                Print(root.name + " " + root.transform.position);
            }
        }
    }
}
