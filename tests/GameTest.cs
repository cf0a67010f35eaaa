using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine stand-in, with its own data folder (holding Resources) and
/// save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;
    protected readonly string savePath;

    protected GameTest()
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        dataPath = Path.Combine(root, "Assets");
        savePath = Path.Combine(root, "save");
        EngineHost.Reset();
        EngineHost.SetPaths(dataPath, savePath);
        EngineHost.SetScreen(1080, 1920);
    }

    protected static T Make<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    // Runs the example host's commands, one a line.
    protected static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    // Writes the level into this test's data folder, which the game reads its levels from from then on.
    protected void WriteLevel(Level level)
    {
        EngineHost.SetPaths(dataPath, savePath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources", "Levels", level.worldNumber.ToString()));
        LevelManager.SaveLevelBinary(level);
    }

    // Level 0-1's board, which rolling the triangle at 5,4 to 3,4 wins in one move, as world-level.
    protected void WriteFirstLevelAs(int world, int level)
    {
        Level board = LevelManager.LoadLevelBinary(1, 0);
        board.worldNumber = world;
        board.levelNumber = level;
        WriteLevel(board);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step(0.02f);
        }
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }
}
