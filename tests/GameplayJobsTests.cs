/*
 * Plays the story panels through the host by swipe commands after StartPreStory or StartPostStory.
 * Swiping past the third panel ends the story: the pre story ends in levelSelection, and the post
 * story ends in the WorldSelection scene at world 1. The last test checks that PanCamera's first
 * step places the camera at the start point and keeps its z.
 */
using System.Collections;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The story panels through the host's StoryAndSelection scene. Rolling over a corner, sticking,
/// warping and their undos are played in SpecialTrianglesTests.
/// </summary>
public class GameplayJobsTests : GameTest
{
    [Fact]
    public void SwipingPastTheLastStoryPanelEndsTheStory()
    {
        Host.Start(savePath);
        // The saved farthest state starts at preStory so that its rise to levelSelection can be
        // seen below.
        StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.preStory;
        GameController.GC.StartPreStory();
        Play("wait 1");

        Play("swipe -600");
        Assert.Equal(1, GameState.GS.waypointNumber);
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        // the last of the three panels, then past it
        Play("swipe -600", "swipe -600");
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(GameState.GameStates.levelSelection, StatsManager.StatMan.allSavedStats.farthestState);

        GameController.GC.StartPostStory();
        Play("wait 1");
        for (int i = 0; i < 3; i++)
        {
            Play("swipe -600");
        }
        Play("wait 1");

        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.GameStates.postStory, GameState.GS.previousGameState);
        Assert.Equal(1, GameState.GS.WorldNumber);
        Assert.Equal(1, StatsManager.StatMan.GetFarthestWorld());
        // the tutorials are no chapter
        Assert.Empty(GooglePlayGames.PlayGamesPlatform.achievementsReported);
    }

    [Fact]
    public void APanFromAGivenStartKeepsTheCamerasDepth()
    {
        Camera cam = Make<Camera>("Main Camera");
        cam.transform.position = new Vector3(0, 0, -100);
        IEnumerator pan = CameraUtils.PanCamera(cam, new Vector2(-50, 0), new Vector2(50, 0), 1f, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        // One MoveNext runs the pan up to its first yield, which is where the start position is
        // checked.
        pan.MoveNext();

        Assert.Equal(new Vector3(-50, 0, -100), cam.transform.position);
    }
}
