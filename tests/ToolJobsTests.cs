/*
 * Opens the stats, cheat and level editor scenes through the example host and scripted inputs. It
 * also drives smaller scripts by hand with built objects and simulated touches, keys and frames:
 * the settings menu, echo pool, debug overlay, pinch zoom, pressure test, presentation, sprite
 * merger and a delegate helper. Start launches the game and collects every logged error or
 * exception into errors, so scene tests can check that nothing failed or that only the one
 * expected error was logged. The level editor tests save into the test data folder and read levels
 * back with LevelManager.LoadLevelBinary.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The stats, cheat and level editor scenes, the settings and the tools that ship with the
/// scripts, reached through the example host as a player reaches them.
/// </summary>
public class ToolJobsTests : GameTest
{
    /// <summary>
    /// Holds logged messages of any type other than Log and Warning, once Start has subscribed.
    /// </summary>
    private readonly List<string> errors = new List<string>();

    private void Start()
    {
        Host.Start(savePath);
        // The handler is added after Host.Start, so anything logged during start-up is not
        // collected.
        Application.logMessageReceived += delegate(string text, string stack, LogType type)
        {
            if (type != LogType.Log && type != LogType.Warning)
            {
                errors.Add(text);
            }
        };
    }

    // A new player from the intro menu into level 0-1.
    private static readonly string[] IntoFirstLevel = { "wait 1", "press IntroMenu.playGameButClicked", "wait 2", "tap", "wait 5" };

    [Fact]
    public void StatsCheatAndLevelEditorScenesOpenFromTheirStarts()
    {
        Start();
        // The stats page opens from the intro and its exit returns there. The cheater buttons
        // pressed 1, 2, 2, 1, 2 open the cheat scene, from which the level creator starts with its
        // grid of buttons such as button3_5.
        Play("wait 1", "press IntroMenu.StatsButtonClicked");
        Assert.Equal("StatsPage", SceneManager.GetActiveScene().name);
        Play("press StatsPage.ExitButton", "press IntroMenu.CheaterButton1Clicked", "press IntroMenu.CheaterButton2Clicked",
            "press IntroMenu.CheaterButton2Clicked", "press IntroMenu.CheaterButton1Clicked", "press IntroMenu.CheaterButton2Clicked");
        Assert.Equal("zCheaterPage", SceneManager.GetActiveScene().name);
        Play("press GameController.StartLevelCreator");
        Assert.NotNull(GameObject.Find("button3_5"));
        Assert.Empty(errors);
    }

    // The level editor writes into the test's data folder, which holds the world's level folder as
    // the project does.
    [Fact]
    public void LevelEditorSavesALevelItsWinShapeAndTheLevelPlays()
    {
        Start();
        EngineHost.SetPaths(dataPath, savePath);
        // World 1's level folder is created before any save, and the recursive file listing below
        // checks that it stays empty after a bad name.
        string levels = Path.Combine(dataPath, "Resources", "Levels");
        Directory.CreateDirectory(Path.Combine(levels, "1"));
        GameController.GC.StartLevelCreator();
        Host.Frames(2);
        LevelEditor editor = Object.FindObjectOfType<LevelEditor>();
        InputField levelName = editor.inputFieldLevelNumber;
        // Grid presses at 4,4 and 5,4 add cells, then the warp tool and a press at 2,2 place a
        // warp triangle.
        Play("press button4_4", "press button5_4", "press LevelEditor.SetWarpTriangle", "press button2_2");
        levelName.text = "level1";
        // A name not in world-level form logs exactly one error and writes no file.
        Play("press LevelEditor.SaveLevel");
        Assert.Single(errors);
        Assert.Empty(Directory.GetFiles(levels, "*", SearchOption.AllDirectories));
        levelName.text = "1-1";
        // Saved as 1-1, the loaded level has the warp triangle at grid [2][2], and its first warp
        // point has x 2.
        Play("press LevelEditor.SaveLevel");
        Triangle warp = LevelManager.LoadLevelBinary(1, 1).triangleGrid[2][2];
        Assert.Equal(Triangle.TRIANGLETYPES.WarpTriangle, warp.triangleType);
        Assert.Equal(2, warp.warpPoints[0].x);
        // a level read from its file shows on the editor's board again
        Play("press button4_4");
        // Pressing 4,4 again cleared that cell on the board; readFile("1") reloads the saved
        // level, and the cell shows once more.
        editor.readFile("1");
        Host.Frames(1);
        Assert.True(GameObject.Find("button4_4").GetComponent<Image>().enabled);

        // taken away again, then played and the board kept as the level's win
        Play("press button2_2", "press LevelEditor.TestLevel", "wait 3", "down 5 4", "drag 3 4", "up", "wait 1",
            "press ButtonManager.SaveWinConfig", "press ButtonManager.RestartLevel", "wait 3");
        // Removing the warp, test-playing a drag from 5,4 to 3,4 and saving the win configuration
        // stores a board with no warp and the triangle at 3,4 instead of 5,4. After the restart
        // the same drag wins once, and the bad name's error is still the only one.
        Level saved = LevelManager.LoadLevelBinary(1, 1);
        Assert.Equal(Triangle.TRIANGLETYPES.None, saved.triangleGrid[2][2].triangleType);
        Assert.Equal(new[] { 1, 0 }, new[] { saved.winConfiguration[3, 4], saved.winConfiguration[5, 4] });
        Play("down 5 4", "drag 3 4", "up", "wait 3");
        Assert.Equal(1, StatsManager.StatMan.GetNumTimesComplete(1, 1));
        Assert.Single(errors);
    }

    [Fact]
    public void LevelNameTypedIntoTheEditorNamesTheSavedLevelFile()
    {
        Start();
        EngineHost.SetPaths(dataPath, savePath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources", "Levels", "2"));
        GameController.GC.StartLevelCreator();
        Host.Frames(2);
        // The type step fills the level number field, so the save writes 2-3.txt into world 2's
        // folder.
        Play("press button4_4", "type inputFieldLevelNumber 2-3", "press LevelEditor.SaveLevel");
        Assert.True(File.Exists(Path.Combine(dataPath, "Resources", "Levels", "2", "2-3.txt")));
        Assert.Empty(errors);
    }

    [Fact]
    public void SettingsMenuStopsInputAndTheTogglesAndSliderAreSaved()
    {
        Start();
        Play(IntoFirstLevel);
        // With the menu open, the drag is not counted as a move.
        Play("press ButtonManager.MenuButtonClicked", "down 5 4", "drag 3 4", "up", "wait 1");
        Menu menu = Object.FindObjectOfType<Menu>();
        Assert.True(menu.IsOpen);
        Assert.Equal(0, StatsManager.StatMan.GetCurrentMoveCount());
        // the menu takes touches while its animator shows it open, and none once it has closed
        CanvasGroup menuGroup = menu.GetComponent<CanvasGroup>();
        // Setting the animator states directly makes the canvas group follow them: open takes
        // touches, closed takes none.
        menu.GetComponent<Animator>().SetCurrentState("Open");
        Play("wait 0.1");
        Assert.True(menuGroup.interactable && menuGroup.blocksRaycasts);
        // Turning music and sounds off and sliding the speed to 2 is saved at once, and the main
        // beat is muted.
        Play("press ButtonManager.MenuButtonClicked", "press ButtonManager.MusicButtonToggled", "press ButtonManager.SoundsButtonToggled",
            "slide TriangleSpeedSlider 2");
        menu.GetComponent<Animator>().SetCurrentState("Closed");
        Play("wait 0.1");
        Assert.False(menuGroup.interactable || menuGroup.blocksRaycasts);
        Assert.False(menu.IsOpen);
        Assert.True(AudioManager.AM.sourceMainBeat.mute);
        Stats stats = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), File.ReadAllText(Path.Combine(savePath, "stats.dat")));
        Assert.Equal(new object[] { false, false, 2f }, new object[] { stats.music, stats.sounds, stats.triangleSpeed });
        // The controller's private move time, read by reflection, is 0.17 / 4 = 0.0425 after the
        // slide to 2.
        Assert.Equal(0.17f / 4, typeof(TriangleController).GetField("triangleMoveTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<TriangleController>()));
        // Toggling music back unmutes the beat, and with the menu closed the drag counts as one
        // move.
        Play("press ButtonManager.MusicButtonToggled", "down 5 4", "drag 3 4", "up", "wait 1");
        Assert.False(AudioManager.AM.sourceMainBeat.mute);
        Assert.Equal(1, StatsManager.StatMan.GetCurrentMoveCount());
    }

    [Fact]
    public void EchoPoolHandsOutAnEchoForAMoveAndTakesItBack()
    {
        Start();
        Play(IntoFirstLevel);
        // Echoes are gathered before the move, so any that are inactive afterwards were handed
        // back by it.
        GameObject[] echoes = GameObject.FindGameObjectsWithTag(Constants.TAG_ECHO_OBJECT);
        Play("down 5 4", "drag 3 4", "up", "wait 1");
        // each step of the roll left an echo, the first where the triangle started
        Vector2 start = Assets.Scripts.Tools.GameGridUtils.ConvertGridCoordToWorld(5, 4);
        List<GameObject> returned = new List<GameObject>(echoes).FindAll(echo => !echo.activeSelf);
        Assert.Contains(returned, echo => (start - (Vector2)echo.transform.position).magnitude < 0.01f);
        // Asking the pool again returns one of those handed-back echoes, now active.
        GameObject again = ObjectPoolManager.OPM.GetPoolObject(ObjectPoolManager.ObjectType.Echo);
        Assert.True(again.activeSelf && returned.Contains(again));
    }

    [Fact]
    public void DebugLogOverlayKeepsTheLastLines()
    {
        // its Text is a child when it wakes, as in its prefab, and a log before its first frame shows
        Text text = Make<Text>("Text");
        GameObject holder = new GameObject("DebugLogger");
        text.transform.SetParent(holder.transform);
        DebugLoggerScript logger = holder.AddComponent<DebugLoggerScript>();
        // With two lines kept, a log before the first frame already shows, and of three later logs
        // only the last two remain, each behind its log type.
        logger.numberOfLines = 2;
        Debug.Log("zero");
        Assert.Equal("Log: zero\n", text.text);
        Frames(1);
        Debug.Log("one");
        Debug.Log("two");
        Debug.Log("three");
        Assert.Equal("Log: two\nLog: three\n", text.text);
    }

    [Fact]
    public void PinchZoomsTheCameraWithinItsBounds()
    {
        PinchZoom zoom = Make<PinchZoom>("PinchZoom");
        zoom.cam = Make<Camera>("Main Camera");
        zoom.cam.orthographic = true;
        zoom.cam.orthographicSize = 160;
        // fingers 100 pixels closer zoom out, 100 pixels apart zoom in, each past its bound
        foreach (float apart in new[] { -50f, 50f })
        {
            // Taking the second vector as each finger's move this frame, the fingers were 350 and
            // 650 for apart -50, 300 apart and now 200: closer, so the camera zooms out from 160
            // and stops at 180. For 50 they were 450 and 550, 100 apart and now 200, so it zooms
            // in from 180 and stops at 150.
            EngineHost.SetTouches(new Touch(new Vector2(400, 0), new Vector2(-apart, 0), TouchPhase.Moved, 0),
                new Touch(new Vector2(600, 0), new Vector2(apart, 0), TouchPhase.Moved, 0));
            Frames(1);
            Assert.Equal(apart < 0 ? 180f : 150f, zoom.cam.orthographicSize);
        }
    }

    [Fact]
    public void PressureTestShowsPressureOrItsSimulatedRamp()
    {
        PressureTest test = Make<PressureTest>("PressureTest");
        Scenes.Wire(test);
        // With pressure supported, a stationary touch's 3.3 is shown as it is.
        EngineHost.SetTouchPressureSupported(true);
        EngineHost.SetTouches(new Touch(Vector2.zero, Vector2.zero, TouchPhase.Stationary, 3.3f));
        Frames(1);
        Assert.Equal("3.3", test.pressureText.text);
        // no finger down: no pressure, and the button's ramp still runs
        EngineHost.SetTouches();
        // With no touch the pressure reads 0, and two frames after the button goes down the
        // simulated ramp reads 0.01.
        test.ButtonDown();
        Frames(2);
        Assert.Equal(new[] { "0", "temppress: 0.01" }, new[] { test.pressureText.text, test.noPressureText.text });
    }

    [Fact]
    public void PresentationShowsASlideOnEachSpace()
    {
        PresentationScript presentation = Make<PresentationScript>("Presentation");
        // Four slides start hidden, and each space press shows one more; presses five and six
        // change nothing.
        for (int i = 0; i < 4; i++)
        {
            presentation.allStuff.Add(new GameObject("Slide" + i));
            presentation.allStuff[i].SetActive(false);
        }
        for (int press = 1; press <= 6; press++)
        {
            EngineHost.PressKey("space");
            Frames(1);
            Assert.Equal(System.Math.Min(press, 4), presentation.allStuff.FindAll(slide => slide.activeSelf).Count);
        }
    }

    [Fact]
    public void SpriteMergerStitchesFourTrianglesIntoOneSprite()
    {
        // a triangle's sprite: its bottom row drawn, the rest transparent white as imported
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        Color clear = new Color(1, 1, 1, 0);
        // SetPixels fills from the bottom row up, so the two red pixels are the sprite's bottom
        // row.
        texture.SetPixels(new[] { Color.red, Color.red, clear, clear });
        Assets.Scripts.Test_SpriteMerger merger = Make<Assets.Scripts.Test_SpriteMerger>("SpriteMerger");
        merger.triangleSprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.zero, 1);
        for (int i = 1; i <= 4; i++)
        {
            // Four triangles stand side by side in grid columns 0 to 3 of row 0, found later by
            // name.
            new GameObject("Triangle" + i).transform.position = Assets.Scripts.Tools.GameGridUtils.ConvertGridCoordToWorld(i - 1, 0);
        }
        SpriteRenderer merged = Make<SpriteRenderer>("MergedSprite");
        Frames(1);
        // up triangles keep the sprite, the down ones between them take it upside down
        Texture2D result = merged.sprite.texture;
        // The merge yields one 8 by 8 texture, red where the upright and flipped triangles are
        // drawn and clear at (0,1).
        Assert.Equal(new[] { 8, 8 }, new[] { result.width, result.height });
        Assert.Equal(new[] { Color.red, Color.red, Color.red, Color.clear },
            new[] { result.GetPixel(0, 0), result.GetPixel(1, 1), result.GetPixel(4, 1), result.GetPixel(0, 1) });

        // a sticky group's highlight is drawn on a copy of the blank sprite, which stays blank
        Sprite blank = Sprite.Create(new Texture2D(8, 8, TextureFormat.RGBA32, false), new Rect(0, 0, 8, 8), Vector2.zero, 1);
        // The highlight for the first two triangles is drawn on a copy, so its pixel is red while
        // the blank sprite's stays clear.
        Sprite highlight = Assets.Scripts.Tools.TriangleUtils.CreateSpriteFromAttachedTriangles(
            new List<GameObject> { GameObject.Find("Triangle1"), GameObject.Find("Triangle2") }, merger.triangleSprite, blank);
        Assert.Equal(new[] { Color.red, Color.clear }, new[] { highlight.texture.GetPixel(0, 0), blank.texture.GetPixel(0, 0) });
    }

    [Fact]
    public void SvgDelegateTellsWhetherAHandlerIsSubscribed()
    {
        System.Action subscribed = delegate { };
        System.Action other = delegate { errors.Add("other"); };
        System.Action source = subscribed;
        source += delegate { errors.Add("third"); };
        // IsRegistered is true for a handler that is part of the combined source, false for one
        // never added, and false when the source is null.
        Assert.True(SVGImporter.Utils.SVGDeleagate.IsRegistered(source, subscribed));
        Assert.False(SVGImporter.Utils.SVGDeleagate.IsRegistered(source, other));
        Assert.False(SVGImporter.Utils.SVGDeleagate.IsRegistered(null, subscribed));
    }
}
