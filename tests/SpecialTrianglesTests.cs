/*
 * Each test builds a level 5-1, eight cells wide and five high, from a short text of triangles and
 * win cells, saves it in its own data folder and opens it through GameController.StartGameplay.
 * Moves and undos are then played as host commands. Results are read from Report.Board()'s "Type
 * x,y" list, from the graph, from triangle components, and from the animator parameters that
 * EngineHost.animatorTriggered reports into animations.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Tools;
using UnityEngine;
using Xunit;

/// <summary>
/// Gameplay's special triangles and modes, played through the example host's Gameplay scene on a
/// level 5-1 that each test writes with LevelManager into its own data folder.
/// </summary>
public class SpecialTrianglesTests : GameTest
{
    // The animator parameters set or turned on while the level plays.
    private readonly List<string> animations = new List<string>();

    // Level 5-1 of the triangles ("x,y Type [warp points x y ...]; ...") and the win cells
    // ("x,y; ..."), opened from the host's start as level selection opens a level.
    private void Open(string triangles, string win)
    {
        Level level = new Level();
        level.worldNumber = 5;
        level.levelNumber = 1;
        level.gameWidth = 8;
        level.gameHeight = 5;
        foreach (string cell in triangles.Split(';'))
        {
            // Splitting on both space and comma gives x, y, type, then warp coordinates: "5,2
            // WarpTriangle 5 2 6 3" becomes 5, 2, WarpTriangle, 5, 2, 6, 3.
            string[] parts = cell.Trim().Split(' ', ',');
            Triangle tri = level.triangleGrid[int.Parse(parts[0])][int.Parse(parts[1])];
            tri.triangleType = (Triangle.TRIANGLETYPES)Enum.Parse(typeof(Triangle.TRIANGLETYPES), parts[2]);
            tri.warpPoints = new List<Triangle.Point>();
            // Points are read in pairs from index 3. With seven parts, i is 3, then 5, and the
            // loop stops at 7.
            for (int i = 3; i + 1 < parts.Length; i += 2)
            {
                tri.warpPoints.Add(new Triangle.Point { x = int.Parse(parts[i]), y = int.Parse(parts[i + 1]) });
            }
        }
        foreach (string cell in win.Split(';'))
        {
            // Win cells are not trimmed, so " 4,2" gives " 4", which int.Parse accepts despite its
            // leading space.
            string[] parts = cell.Split(',');
            level.winConfiguration[int.Parse(parts[0]), int.Parse(parts[1])] = 1;
        }
        Host.Start(savePath);
        // WriteLevel sets this test's paths again after Host.Start and then saves, so the level is
        // read from this test's folder.
        WriteLevel(level);
        GameState.GS.WorldNumber = 5;
        GameState.GS.LevelNumber = 1;
        GameController.GC.StartGameplay();
        // The hook is added before the wait steps any frame, so parameters set during those frames
        // are kept.
        EngineHost.animatorTriggered += delegate(Animator animator, string parameter) { animations.Add(parameter); };
        Play("wait 3");
    }

    private static void Move(int fromX, int fromY, int toX, int toY)
    {
        // A move is a touch on the start cell, a single drag to the end cell, a release and a
        // one-second wait.
        Play("down " + fromX + " " + fromY, "drag " + toX + " " + toY, "up", "wait 1");
    }

    private static void Undo()
    {
        Play("press ButtonManager.UndoLastMove", "wait 1");
    }

    private static GameObject At(int x, int y)
    {
        foreach (TriangleType triangle in UnityEngine.Object.FindObjectsOfType<TriangleType>())
        {
            // Grid coordinates come from each world position and are compared exactly. The first
            // match wins, and null means no triangle is there.
            if (GameGridUtils.ConvertWorldToGridCoord(triangle.transform.position) == new Vector2(x, y))
            {
                return triangle.gameObject;
            }
        }
        return null;
    }

    [Fact]
    public void FixedTrianglesHoldWhileAnotherRollsOverThemAndALoneTriangleShakesAndStays()
    {
        Open("2,0 Normal; 3,0 Fixed; 4,0 Fixed; 7,0 Normal", "0,0");

        // 4,0 is fixed, so touching it plays no touched animation.
        Move(4, 0, 5, 0);
        Assert.Empty(animations.FindAll(p => p == "touched"));
        // No triangle touches 7,0, so its move is refused with a shake and the board stays as it
        // was.
        Move(7, 0, 6, 0);
        Assert.Contains("invalidMove", animations);
        Assert.Contains("shakeScreen", animations);
        Assert.Equal("Fixed 3,0; Fixed 4,0; Normal 2,0; Normal 7,0", Report.Board());
        // 2,0 rolls over the fixed 3,0 to 3,1. Only this move is counted.
        Move(2, 0, 3, 1);

        Assert.Equal("Fixed 3,0; Fixed 4,0; Normal 3,1; Normal 7,0", Report.Board());
        Assert.Equal(1, StatsManager.StatMan.GetCurrentMoveCount());
    }

    [Fact]
    public void TrianglesAtTheBoardsEdgesJoinAndCountOnlyTheCellsOfTheirOwnRowsAndTheBoard()
    {
        Open("6,0 Normal; 7,0 Normal; 0,1 Normal; 0,2 Normal; 1,2 Normal; 2,2 Normal; 3,4 Normal", "0,0");
        Graph graph = GameplayState.GPS.Graph;
        // no path leaves the right edge into the next row; the top row's down triangle has its lower left
        Assert.Equal(0, graph.GraphMatrix[graph.ConvertCoordToNode(7, 0), graph.ConvertCoordToNode(0, 1)]);
        Assert.Equal(1, graph.GraphMatrix[graph.ConvertCoordToNode(2, 3), graph.ConvertCoordToNode(2, 4)]);
        // The listed triangle is left out of each count: 1,2 still has 0,2, while 7,0's only
        // neighbour is the listed 6,0.
        Assert.Equal(new[] { 1, 0 }, new[] { graph.GetNeighborCountForCoord(1, 2, new List<GameObject> { At(2, 2) }),
            graph.GetNeighborCountForCoord(7, 0, new List<GameObject> { At(6, 0) }) });

        // 1,2 between 0,2 and 2,2 is held; 7,0 beside 6,0 alone rolls over it
        Move(1, 2, 3, 2);
        Move(7, 0, 5, 0);
        Assert.Equal("Normal 0,1; Normal 0,2; Normal 1,2; Normal 2,2; Normal 3,4; Normal 5,0; Normal 6,0", Report.Board());
    }

    [Fact]
    public void StickyTrianglesStickWhereTheyMeetMoveTogetherAndUndoSeparatesThem()
    {
        Open("1,0 Normal; 2,0 Normal; 4,0 StickyLeft", "0,0");

        // Rolling 2,0 to 3,0 puts it beside the StickyLeft at 4,0. It takes the attached tag, and
        // the two share a parent.
        Move(2, 0, 3, 0);
        Assert.Equal(Constants.TAG_ATTACHED_TRIANGLE, At(3, 0).tag);
        Assert.Same(At(3, 0).transform.parent, At(4, 0).transform.parent);
        // Dragging the sticky triangle moves the pair: it ends at 2,2 and its partner at 2,1.
        Move(4, 0, 2, 1);
        Assert.Equal("Normal 1,0; Normal 2,1; StickyLeft 2,2", Report.Board());
        // The first undo puts the pair back still joined. The second undoes the sticking move,
        // separates the two and gives 4,0 the normal tag again.
        Undo();

        Assert.Equal("Normal 1,0; Normal 3,0; StickyLeft 4,0", Report.Board());
        Assert.Same(At(3, 0).transform.parent, At(4, 0).transform.parent);
        Undo();
        Assert.Equal("Normal 1,0; Normal 2,0; StickyLeft 4,0", Report.Board());
        Assert.Equal(Constants.TAG_NORMAL_TRIANGLE, At(4, 0).tag);
    }

    [Fact]
    public void AStuckPairRollsOverItsNeighboursCornerNotItsOwnAndUndoneEachTriangleHasItsCornersBack()
    {
        Open("2,0 Normal; 4,0 StickyLeft; 6,0 Normal", "0,0");

        Move(2, 0, 3, 0);
        // Dragging the pair's normal half to 5,1 rolls the pair over 6,0's corner, so it ends at
        // 5,1 and 5,0.
        Move(3, 0, 5, 1);
        Assert.Equal("Normal 5,1; Normal 6,0; StickyLeft 5,0", Report.Board());
        // Two undos split the pair. The sticky triangle then rolls alone from 4,0 to 3,0, with 2,0
        // back in its old place.
        Undo();
        Undo();
        Move(4, 0, 3, 0);
        Assert.Equal("Normal 2,0; Normal 6,0; StickyLeft 3,0", Report.Board());
    }

    [Fact]
    public void AMerryGoRoundTurnsAloneAroundItsPivotAndUndoTurnsItBack()
    {
        Open("2,2 MerryGoLeft", "0,0");
        // The pivot's world position is taken before the turn and must lie within 0.1 of the
        // pivot's position after it.
        Vector3 pivot = At(2, 2).transform.Find(Constants.MERRY_GO_PIVOT_NAME).position;

        Move(2, 2, 1, 1);
        Assert.Equal("MerryGoLeft 1,1", Report.Board());
        Assert.True(Vector2.Distance(pivot, At(1, 1).transform.Find(Constants.MERRY_GO_PIVOT_NAME).position) < 0.1f);
        Undo();

        Assert.Equal("MerryGoLeft 2,2", Report.Board());
    }

    [Fact]
    public void AWarpTriangleWarpsToItsNextPointAfterAMoveAndUndoTakesBothBack()
    {
        // The warp points are 5,2, then 6,3. A move of another triangle sends the warp triangle to
        // its next point, and the graph marks 6,3 as occupied until the undo.
        Open("1,0 Normal; 2,0 Normal; 5,2 WarpTriangle 5 2 6 3", "0,0");

        Move(2, 0, 3, 0);
        Assert.Equal("Normal 1,0; Normal 3,0; WarpTriangle 6,3", Report.Board());
        Assert.True(GameplayState.GPS.Graph.IsGridPositionOccupied(6, 3));
        Undo();

        Assert.Equal("Normal 1,0; Normal 2,0; WarpTriangle 5,2", Report.Board());
        Assert.False(GameplayState.GPS.Graph.IsGridPositionOccupied(6, 3));
    }

    [Fact]
    public void MirrorTrianglesMakeTheSameMoveAndUndoTogether()
    {
        Open("1,0 Normal; 2,0 Mirror; 5,0 Normal; 6,0 Mirror", "0,0");

        // Moving one mirror from 2,0 to 2,1 also moves the other by the same step, from 6,0 to
        // 6,1. One undo returns both.
        Move(2, 0, 2, 1);
        Assert.Equal("Mirror 2,1; Mirror 6,1; Normal 1,0; Normal 5,0", Report.Board());
        Undo();

        Assert.Equal("Mirror 2,0; Mirror 6,0; Normal 1,0; Normal 5,0", Report.Board());
    }

    [Fact]
    public void AMoveBombCountsItsMovesDownToFixedAndUndoGivesTheLastOneBack()
    {
        // MoveBomb2 starts with two moves left, as the counts below show.
        Open("1,0 Normal; 2,0 MoveBomb2", "0,0");
        MoveBombTriangleScript bomb = At(2, 0).GetComponent<MoveBombTriangleScript>();

        Move(2, 0, 2, 1);
        Assert.Equal(1, bomb.MovesRemaining);
        Move(2, 1, 2, 0);
        Assert.Equal(0, bomb.MovesRemaining);
        // At zero the bomb is on the fixed layer. The undo restores one move and the normal
        // triangle layer.
        Assert.Equal(LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER), bomb.gameObject.layer);
        Undo();
        Assert.Equal(1, bomb.MovesRemaining);
        Assert.Equal(LayerMask.NameToLayer(Constants.TRIANGLE_LAYER), bomb.gameObject.layer);
        // After the undo the bomb is back at 2,1, so this move uses up its last move again.
        Move(2, 1, 2, 0);

        Assert.Equal("MoveBomb2 2,0; Normal 1,0", Report.Board());
        Assert.Equal(0, bomb.MovesRemaining);
    }

    [Fact]
    public void SlideModeSlidesAStuckPairAlongItsLineForOneMoveAndUndoSlidesItBack()
    {
        Open("1,0 Normal; 2,0 Normal; 3,0 Normal; 4,0 Normal; 5,0 Normal; 6,0 Normal; 3,1 StickyRight; 4,1 Normal", "0,0");
        Assert.True(GameplayController.GPC.CanSlide());
        Assert.True(UnityEngine.Object.FindObjectOfType<AnimationManager>().SwitchToSlideButton.activeSelf);

        Play("press SlideMode.ButtonClick");
        Assert.True(GameplayController.GPC.slideMode);
        Assert.Contains("slideMode", animations);
        // In slide mode the pair StickyRight 3,1 and Normal 4,1 ends at 5,1 and 6,1, and slide
        // mode is off after this one move.
        Move(4, 1, 5, 1);
        Assert.Equal("Normal 1,0; Normal 2,0; Normal 3,0; Normal 4,0; Normal 5,0; Normal 6,0; Normal 6,1; StickyRight 5,1", Report.Board());
        Assert.False(GameplayController.GPC.slideMode);
        Undo();

        // After the undo, the sticky and normal triangles are back at 3,1 and 4,1, which is
        // checked by type.
        Assert.Equal(Triangle.TRIANGLETYPES.StickyRight, At(3, 1).GetComponent<TriangleType>().type);
        Assert.Equal(Triangle.TRIANGLETYPES.Normal, At(4, 1).GetComponent<TriangleType>().type);
    }

    [Fact]
    public void TrianglesThatFormACubeOpenThe3DViewWhereTheCubeRollsAndBackIn2DTheLevelIsWon()
    {
        // Four normals sit at 1,2 to 2,3, and the sticky pair at 4,2 and 5,2. The win cells are
        // the six from 3,2 to 5,3.
        Open("1,2 Normal; 2,2 Normal; 1,3 Normal; 2,3 Normal; 4,2 StickyRight; 5,2 Normal", "3,2; 4,2; 5,2; 3,3; 4,3; 5,3");

        // Rolling 4,2 to 3,2 makes the 3D button usable.
        Move(4, 2, 3, 2);
        Assert.True(UnityEngine.Object.FindObjectOfType<AnimationManager>().SwitchTo3DButton.GetComponent<UnityEngine.UI.Button>().interactable);
        Play("press SwitchTo3DScript.ButtonClick", "wait 2");
        Assert.False(CameraUtils.CameraIs2D);
        Assert.Equal("", Report.Board());
        // The host's cube command rolls the cube. Switching back and waiting leaves its six
        // triangles on the win cells.
        Play("cube 1 2 60 0", "press SwitchTo3DScript.ButtonClick", "wait 3");

        Assert.True(CameraUtils.CameraIs2D);
        Assert.Equal("Normal 3,3; Normal 4,3; Normal 5,2; StickyBottom 3,2; StickyLeft 5,3; StickyRight 4,2", Report.Board());
        // World 5 level 1 is stored at levelStats[5][0].
        Assert.Equal(LevelStat.states.complete, StatsManager.StatMan.allSavedStats.levelStats[5][0].state);
    }
}
