// The example host's stats, cheat and level editor scenes (see Scenes).
using UnityEngine;

public static partial class Scenes
{
    private static void StatsPage()
    {
    }

    private static void CheaterPage()
    {
    }

    private static void LevelCreation()
    {
    }
}
