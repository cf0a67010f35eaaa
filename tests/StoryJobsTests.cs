/*
 * Plays the game through the example host from saved progress. StartAt writes a save that has
 * reached a given level and restarts on it. PlayAndWin picks a level on the level selection, wins
 * it with one drag and moves on. Each test follows the player between the intro, world map, level
 * selection, story, stats and credits scenes using Play's scripted inputs, then reads results from
 * the active scene, the shown buttons and texts, GameState and StatsManager.
 */
using System.Collections.Generic;
using System.Linq;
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
        // The first start only provides a StatsManager to mark levels beaten and save; the second
        // is a fresh game that loads that save, as a returning player's would.
        Host.Start(savePath);
        StatsManager.StatMan.BeatSpecificLevel(world, level);
        StatsManager.StatMan.SaveStats();
        Host.Start(savePath);
        Play("wait 1");
    }

    // Picks the level on the level selection, wins it in one move, and goes on from the win.
    private static int PlayAndWin(int level)
    {
        // Dragging from grid point 5,4 to 3,4 is a single move, which earns these levels three
        // stars. The stars are read before MoveToNextLevel leaves the level.
        Play("press " + level, "wait 2", "down 5 4", "drag 3 4", "up", "wait 2");
        int stars = StatsManager.StatMan.GetNumberOfStarsForCurrentLevel();
        Play("press ButtonManager.MoveToNextLevel", "wait 2");
        return stars;
    }

    private static string Text(string path)
    {
        // Texts sit under the Buttons object and are reached by a path of child names.
        return GameObject.Find("Buttons").transform.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void WorldMapShowsTheWorldsReachedWithStarsSwipesBetweenThemAndOpensOne()
    {
        // Having reached 3-5, the map shows world buttons up to 3 only. World 1 is full at 48 of
        // 48, and world 3 has four levels of three stars, 12.
        StartAt(3, 5);
        Play("press IntroMenu.playGameButClicked", "wait 2");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("3"));
        Assert.Null(GameObject.Find("4"));
        Assert.Equal("48/48", Text("1/StarContainer/txt_numStars"));
        Assert.Equal("12/48", Text("3/StarContainer/txt_numStars_shadow"));

        // A swipe of 600 goes back one world, and -600 goes forward one.
        Play("swipe 600");
        Assert.Equal(2, GameState.GS.WorldNumber);
        Play("swipe -600");
        Assert.Equal(3, GameState.GS.WorldNumber);
        // Pressing world 2's button opens its level selection in the StoryAndSelection scene.
        Play("swipe -600", "swipe 600", "press 2", "wait 1");
        Assert.Equal("StoryAndSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(2, GameState.GS.WorldNumber);
    }

    [Fact]
    public void LevelSelectionOpensUpToTheFarthestLevelAndEachClickPlaysItAfresh()
    {
        // With 1-3 the farthest level, its button is live and 4's is not, so pressing 4 leaves the
        // scene as it was.
        StartAt(1, 3);
        WriteFirstLevelAs(1, 2);
        GameController.GC.StartLevelSelection();
        Play("wait 1");
        Assert.True(GameObject.Find("3").GetComponent<Button>().enabled);
        Assert.False(GameObject.Find("4").GetComponent<Button>().enabled);
        Play("press 4");
        Assert.Equal("StoryAndSelection", SceneManager.GetActiveScene().name);

        // the second play counts its moves from none again
        Assert.Equal(3, PlayAndWin(2));
        // Winning from the level selection returns to it, so 1-2 can be chosen and played again.
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(3, PlayAndWin(2));
        Assert.Equal(3, StatsManager.StatMan.GetNumberOfStars(1, 2));
    }

    [Fact]
    public void ShippedLevel1To1OpensFromTheLevelSelectionAndIsWonWithTheMoveItsBoardNeeds()
    {
        StartAt(1, 1);
        GameController.GC.StartLevelSelection();
        // The level opens with its tutorial canvas showing; one drag then wins it with three stars
        // and marks levelStats[1][0], level 1-1, complete.
        Play("wait 1", "press 1", "wait 2");
        // its undo button's tutorial shows on the screen's canvas
        Assert.True(Object.FindObjectOfType<AnimationManager>().canvas_Tutorials_ScreenSpace.activeSelf);
        Play("down 5 4", "drag 3 4", "up", "wait 2");
        Assert.Equal(3, StatsManager.StatMan.GetNumberOfStarsForCurrentLevel());
        Assert.Equal(LevelStat.states.complete, StatsManager.StatMan.allSavedStats.levelStats[1][0].state);
    }

    [Fact]
    public void ALevelWithinTheFarthestStaysClosedWhileItsGateIsLocked()
    {
        StartAt(1, 9);
        // 1-1 to 1-8 won with too few stars for the first gate
        StatsManager.StatMan.allSavedStats.levelStats[1][8].state = LevelStat.states.locked;
        GameController.GC.StartLevelSelection();
        Play("wait 1");
        // Level 9 is within the farthest reached, yet its locked state keeps its button off while
        // 8's stays on.
        Assert.True(GameObject.Find("8").GetComponent<Button>().enabled);
        Assert.False(GameObject.Find("9").GetComponent<Button>().enabled);
    }

    [Fact]
    public void AfterAWorldsLastLevelTheLevelSelectionGoesOnIntoItsClosingStoryAndTheNextWorldOpens()
    {
        // After 1-16 is won, swipes step through the closing story. The first enters postStory at
        // waypoint 0, and three more end on the world map with world 2 reached and only chapter
        // 1's achievement reported.
        StartAt(1, 16);
        WriteFirstLevelAs(1, 16);
        GameController.GC.StartLevelSelection();
        Play("wait 1");
        PlayAndWin(16);
        Play("swipe -600");
        Assert.Equal(GameState.GameStates.postStory, GameState.GS.currentGameState);
        Assert.Equal(0, GameState.GS.waypointNumber);
        Play("swipe -600", "swipe -600", "swipe -600", "wait 1");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(2, StatsManager.StatMan.GetFarthestWorld());
        Assert.Equal(new[] { "CHAPTER_1_ACHIEVEMENT_ID_PLACEHOLDER" }, GooglePlayGames.PlayGamesPlatform.achievementsReported.Select(a => a.id));
    }

    [Fact]
    public void StatsPageShowsTheTotalTimePlayedAndGraphsEachLevelsGameplayTime()
    {
        StartAt(1, 2);
        GameController.GC.StartLevelSelection();
        Play("wait 1");
        PlayAndWin(1);
        // A new start brings back the intro menu, whose stats button opens the statistics page.
        // The page shows the total time played in whole seconds, which is not 0 after a win, and
        // 1-1's time node sits above 1-2's.
        Host.Start(savePath);
        Play("wait 1", "press IntroMenu.StatsButtonClicked");
        Statistics statistics = Object.FindObjectOfType<Statistics>();
        Assert.Equal(Mathf.Floor(StatsManager.StatMan.GetTotalTimePlayed()).ToString(), statistics.totalTimePlayed.text);
        Assert.NotEqual("0", statistics.totalTimePlayed.text);
        Assert.True(GameObject.Find("timeNode0").transform.position.y > GameObject.Find("timeNode1").transform.position.y);
    }

    [Fact]
    public void IntermissionAfterLevel3To9AsksForAReviewOnceOverTheStoryWhoseDialogueStepsThrough()
    {
        // Winning 3-9 leads into preStory with an intermission, and the yes answer is saved so the
        // question is not asked again.
        StartAt(3, 9);
        WriteFirstLevelAs(3, 9);
        GameController.GC.StartLevelSelection();
        Play("wait 1");
        PlayAndWin(9);
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        Assert.NotNull(GameObject.Find("Intermission"));
        Play("press IntermissionScript.IntermissionYesClicked");
        Assert.True(StatsManager.StatMan.allSavedStats.intermissionAnswered);

        // world 3's four lines, one a click, and the last stays
        Text dialogue = GameObject.Find("Dialogue").GetComponent<DialogueController>().dialogueTxt;
        HashSet<string> lines = new HashSet<string> { dialogue.text };
        // Five clicks over four lines: the extra click leaves the last line showing, so the set
        // holds 4.
        for (int i = 0; i < 5; i++)
        {
            Play("press DialogueController.nextDialogueButtonClick");
            lines.Add(dialogue.text);
        }
        Assert.Equal(4, lines.Count);

        // Three swipes carry the story back to the level selection; winning 3-9 again stays there,
        // with no intermission.
        for (int i = 0; i < 3; i++)
        {
            Play("swipe -600");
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
        // The credits scene hands back to the world map within five seconds and marks the game
        // complete.
        GameController.GC.StartEndCredits();
        Play("wait 1");
        Assert.Equal("EndCredits", SceneManager.GetActiveScene().name);
        Play("wait 5");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.True(StatsManager.StatMan.allSavedStats.gameComplete);
    }

    [Fact]
    public void SoloPigLevelPlaysEighteenMovesThenEndsIntoTheStory()
    {
        StartAt(8, 1);
        // With this flag set, StartGameplay opens the special gameplay scene.
        StatsManager.StatMan.allSavedStats.specialSoloPigLevel = true;
        GameController.GC.StartGameplay();
        Play("wait 3");
        Assert.Equal("Gameplay_Special", SceneManager.GetActiveScene().name);
        int wins = 0;
        // The handler counts LevelWon events and is removed afterwards, so it does not stay
        // subscribed past the test.
        EventManager.LevelWonAction won = delegate { wins++; };
        EventManager.OnLevelWon += won;
        // the level mirrors the drag through the camera
        for (int i = 0; i < 18; i++)
        {
            Play("down 5 4", "drag 2 4", "up");
        }
        // Eighteen drags, then fourteen seconds for the level to play out, raise exactly one win.
        // Moving on then leads into the story and clears the flag.
        Play("wait 14");
        EventManager.OnLevelWon -= won;
        Assert.Equal(1, wins);
        Play("press ButtonManager.MoveToNextLevel", "wait 2");
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        Assert.False(StatsManager.StatMan.allSavedStats.specialSoloPigLevel);
    }
}
