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
