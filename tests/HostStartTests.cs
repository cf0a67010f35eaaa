/*
 * Plays the repository's example first-level script through the host and expects three stars and a
 * complete state for world 0 level 1, stored at levelStats[0][0]. It then starts the host again on
 * the same save folder and expects play to go on at level 2 in the Tutorials scene.
 */
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game played from its first screen through the example host's scenes.
/// </summary>
public class HostStartTests : GameTest
{
    [Fact]
    public void NewPlayerWinsTheFirstTutorialLevelAndARestartGoesOnFromTheNext()
    {
        Host.Start(savePath);
        using (StreamReader input = File.OpenText(Path.Combine(Host.RepoRoot(), "example", "first-level.txt")))
        {
            Host.Play(input);
        }
        Assert.Equal(3, StatsManager.StatMan.GetNumberOfStars(0, 1));
        Assert.Equal(LevelStat.states.complete, StatsManager.StatMan.allSavedStats.levelStats[0][0].state);

        Host.Start(savePath);
        Play("wait 1", "press IntroMenu.playGameButClicked", "wait 2");
        Assert.Equal("Tutorials", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameState.GS.LevelNumber);
    }
}
