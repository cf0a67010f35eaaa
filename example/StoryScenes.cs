// The example host's story and map scenes (see Scenes).
using UnityEngine;

public static partial class Scenes
{
    private static void StoryAndSelection()
    {
    }

    private static void WorldSelection()
    {
    }

    private static void EndCredits()
    {
    }

    private static void GameplaySpecial()
    {
    }
}
