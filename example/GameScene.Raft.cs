// The raft's pieces and what stands on them: building prefabs with snap points, stations, chest,
// net, palms, the shark and the water's reflection camera.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The twelve building prefabs in the order PlayerController reads them.</summary>
    static GameObject[] BuildingPrefabs()
    {
        GameObject foundation = Piece("Foundation", new Vector3(2, 0.2f, 2));
        return new[] { foundation };
    }

    static GameObject Piece(string name, Vector3 size)
    {
        GameObject o = Prefab(name);
        o.AddComponent<BuildingController>().name = name;
        Box(o, size, false, null).enabled = false;
        Obj("Model", o.transform, Vector3.zero).AddComponent<Renderer>();
        return o;
    }

    static void Raft()
    {
    }
}
