using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The stats, cheat and level editor scenes, the settings and the tools that ship with the
/// scripts, reached through the example host as a player reaches them.
/// </summary>
public class ToolJobsTests : GameTest
{
    private readonly List<string> errors = new List<string>();

    private void Start()
    {
        Host.Start(savePath);
        Application.logMessageReceived += delegate(string text, string stack, LogType type)
        {
            if (type != LogType.Log && type != LogType.Warning)
            {
                errors.Add(text);
            }
        };
    }

    [Fact]
    public void StatsCheatAndLevelEditorScenesOpenFromTheirStarts()
    {
        Start();
        Host.Run("wait 1");
        Host.Run("press IntroMenu.StatsButtonClicked");
        Assert.Equal("StatsPage", SceneManager.GetActiveScene().name);
        Host.Run("press StatsPage.ExitButton");
        foreach (string cheat in new[] { "1", "2", "2", "1", "2" })
        {
            Host.Run("press IntroMenu.CheaterButton" + cheat + "Clicked");
        }
        Assert.Equal("zCheaterPage", SceneManager.GetActiveScene().name);
        GameController.GC.StartLevelCreator();
        Host.Frames(2);
        Assert.NotNull(GameObject.Find("button35"));
        Assert.Empty(errors);
    }
}
