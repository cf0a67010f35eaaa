using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world map, level selection and story screens, played through the example host.
/// </summary>
public class StoryJobsTests : GameTest
{
    // A player who has reached world-level: the saved progress that a new start loads.
    private void StartAt(int world, int level)
    {
        Host.Start(savePath);
        StatsManager.StatMan.BeatSpecificLevel(world, level);
        StatsManager.StatMan.SaveStats();
        Host.Start(savePath);
        Host.Run("wait 1");
    }

    // Level 0-1's board as world-level, in this test's data folder, which the game reads from then on.
    private void WriteLevel(int world, int level)
    {
        Level board = LevelManager.LoadLevelBinary(1, 0);
        EngineHost.SetPaths(dataPath, savePath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources", "Levels", world.ToString()));
        board.worldNumber = world;
        board.levelNumber = level;
        LevelManager.SaveLevelBinary(board);
    }

    // Picks the level on the level selection, wins it in one move, and goes on from the win.
    private static int PlayAndWin(int level)
    {
        Host.Run("press " + level);
        Host.Run("wait 2");
        Host.Run("down 5 4");
        Host.Run("drag 3 4");
        Host.Run("up");
        Host.Run("wait 2");
        int stars = StatsManager.StatMan.GetNumberOfStarsForCurrentLevel();
        Host.Run("press ButtonManager.MoveToNextLevel");
        Host.Run("wait 2");
        return stars;
    }

    private static string Text(string path)
    {
        return GameObject.Find("Buttons").transform.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void WorldMapShowsTheWorldsReachedWithStarsSwipesBetweenThemAndOpensOne()
    {
        StartAt(3, 5);
        Host.Run("press IntroMenu.playGameButClicked");
        Host.Run("wait 2");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("3"));
        Assert.Null(GameObject.Find("4"));
        Assert.Equal("48/48", Text("1/StarContainer/txt_numStars"));
        Assert.Equal("12/48", Text("3/StarContainer/txt_numStars_shadow"));

        Host.Run("swipe 600");
        Assert.Equal(2, GameState.GS.WorldNumber);
        Host.Run("swipe -600");
        Assert.Equal(3, GameState.GS.WorldNumber);
        Host.Run("swipe -600");
        Host.Run("swipe 600");
        Host.Run("press 2");
        Host.Run("wait 1");
        Assert.Equal("StoryAndSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(2, GameState.GS.WorldNumber);
    }

    [Fact]
    public void LevelSelectionOpensUpToTheFarthestLevelAndEachClickPlaysItAfresh()
    {
        StartAt(1, 3);
        WriteLevel(1, 2);
        GameController.GC.StartLevelSelection();
        Host.Run("wait 1");
        Assert.True(GameObject.Find("3").GetComponent<Button>().enabled);
        Assert.False(GameObject.Find("4").GetComponent<Button>().enabled);
        Host.Run("press 4");
        Assert.Equal("StoryAndSelection", SceneManager.GetActiveScene().name);

        // the second play counts its moves from none again
        Assert.Equal(3, PlayAndWin(2));
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(3, PlayAndWin(2));
        Assert.Equal(3, StatsManager.StatMan.GetNumberOfStars(1, 2));
    }

    [Fact]
    public void IntermissionAfterLevel3To9AsksForAReviewOnceOverTheStoryWhoseDialogueStepsThrough()
    {
        StartAt(3, 9);
        WriteLevel(3, 9);
        GameController.GC.StartLevelSelection();
        Host.Run("wait 1");
        PlayAndWin(9);
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        Assert.NotNull(GameObject.Find("Intermission"));
        Host.Run("press IntermissionScript.IntermissionYesClicked");
        Assert.True(StatsManager.StatMan.allSavedStats.intermissionAnswered);

        // world 3's four lines, one a click, and the last stays
        Text dialogue = GameObject.Find("Dialogue").GetComponent<DialogueController>().dialogueTxt;
        HashSet<string> lines = new HashSet<string> { dialogue.text };
        for (int i = 0; i < 5; i++)
        {
            Host.Run("press DialogueController.nextDialogueButtonClick");
            lines.Add(dialogue.text);
        }
        Assert.Equal(4, lines.Count);

        for (int i = 0; i < 3; i++)
        {
            Host.Run("swipe -600");
        }
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        PlayAndWin(9);
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Null(GameObject.Find("Intermission"));
    }

    [Fact]
    public void EndCreditsHandBackToTheWorldMapWithTheGameComplete()
    {
        StartAt(9, 16);
        GameController.GC.StartEndCredits();
        Host.Run("wait 1");
        Assert.Equal("EndCredits", SceneManager.GetActiveScene().name);
        Host.Run("wait 5");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.True(StatsManager.StatMan.allSavedStats.gameComplete);
    }

    [Fact]
    public void SoloPigLevelPlaysEighteenMovesThenEndsIntoTheStory()
    {
        StartAt(8, 1);
        WriteLevel(8, 17);
        StatsManager.StatMan.allSavedStats.specialSoloPigLevel = true;
        GameController.GC.StartGameplay();
        Host.Run("wait 3");
        Assert.Equal("Gameplay_Special", SceneManager.GetActiveScene().name);
        int wins = 0;
        EventManager.LevelWonAction won = delegate { wins++; };
        EventManager.OnLevelWon += won;
        // the level mirrors the drag through the camera
        for (int i = 0; i < 18; i++)
        {
            Host.Run("down 5 4");
            Host.Run("drag 2 4");
            Host.Run("up");
        }
        Host.Run("wait 12");
        EventManager.OnLevelWon -= won;
        Assert.Equal(1, wins);
        Host.Run("press ButtonManager.MoveToNextLevel");
        Host.Run("wait 2");
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        Assert.False(StatsManager.StatMan.allSavedStats.specialSoloPigLevel);
    }
}
