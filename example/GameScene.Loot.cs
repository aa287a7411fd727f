// The Game scene's loot at sea: drifting pickups, throw-away barrel, supply chest, rewards.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Loot()
    {
        game.pickups = new GameObject[0];
    }
}
