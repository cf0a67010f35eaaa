/*
 * Three engine checks, each on a fresh engine from GameTest: a level saved with
 * LevelManager.SaveLevelBinary loads back field by field, a TimeManager timer adds the 0.02 s
 * frame time only between StartTimer and StopTimer, and a second GameState is gone after one frame
 * while the first outlives a scene load.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineJobsTests : GameTest
{
    [Fact]
    public void SavedLevelLoadsBackThroughResources()
    {
        // Saving needs world 2's folder under Resources/Levels in this test's data path.
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources", "Levels", "2"));
        Level level = new Level();
        level.worldNumber = 2;
        level.levelNumber = 5;
        level.numStepsToWin1 = 7;
        level.triangleGrid[3][4].triangleType = Triangle.TRIANGLETYPES.Normal;
        level.triangleGrid[6][1].triangleType = Triangle.TRIANGLETYPES.WarpTriangle;
        level.winConfiguration[3, 4] = 1;
        LevelManager.SaveLevelBinary(level);

        // The arguments go level, then world. Level 6 below was never saved, so its load yields
        // null.
        Level loaded = LevelManager.LoadLevelBinary(5, 2);

        Assert.Equal(2, loaded.worldNumber);
        Assert.Equal(5, loaded.levelNumber);
        Assert.Equal(7, loaded.numStepsToWin1);
        Assert.Equal(Triangle.TRIANGLETYPES.Normal, loaded.triangleGrid[3][4].triangleType);
        Assert.Equal(Triangle.TRIANGLETYPES.WarpTriangle, loaded.triangleGrid[6][1].triangleType);
        Assert.Equal(Triangle.TRIANGLETYPES.None, loaded.triangleGrid[0][0].triangleType);
        Assert.Equal(1, loaded.winConfiguration[3, 4]);
        Assert.Null(LevelManager.LoadLevelBinary(6, 2));
    }

    [Fact]
    public void TimersCountFrameTimeOnlyWhileRunning()
    {
        TimeManager tm = Make<TimeManager>("TimeManager");
        int timer = TimeManager.TM.CreateTimer();
        Frames(5);
        Assert.Equal(0, tm.GetTime(timer));

        tm.StartTimer(timer);
        Frames(10);
        tm.StopTimer(timer);
        Frames(10);

        // Worked example: 10 frames of 0.02 s give 0.2 s, and the 10 frames after StopTimer add
        // nothing. Three decimals allow for the float sums.
        Assert.Equal(0.2f, tm.GetTime(timer), 3);
        Assert.Equal(0.2f, tm.GetUnloggedTime(timer), 3);
        tm.RestartUnLoggedTime(timer);
        Assert.Equal(0, tm.GetUnloggedTime(timer));
        // Only one timer exists, so the next index reads -1.
        Assert.Equal(-1, tm.GetTime(timer + 1));
    }

    [Fact]
    public void SingletonsOutliveSceneLoadsAndSecondCopiesGo()
    {
        GameState first = Make<GameState>("GameState");
        GameState second = Make<GameState>("GameState");
        Frames(1);
        Assert.Same(first, GameState.GS);
        // Compared with == so that the engine's own equality judges the destroyed copy.
        Assert.True(second == null);

        SceneManager.LoadScene("IntroMenu");
        Frames(1);
        Assert.Equal("IntroMenu", SceneManager.GetActiveScene().name);
        Assert.True(GameState.GS != null);
    }
}
