// The example host: does Unity's part for the game's scripts on the engine stand-in, and no more.
// It points the game's data at src/Assets and its saves at a folder, makes the prefabs that
// Resources hands out (Prefabs), builds each scene's objects when the scene loads (Scenes), fires
// the animation events that Unity's clips would (Clips), and plays the commands it reads, one a
// line, from standard input:
//   down X Y / drag X Y / up       touch down, drag and release at grid cell X Y
//   tap                            touch and release the middle of the screen
//   swipe DX                       drag the story panels, or the world map, DX pixels sideways
//                                  (right is positive)
//   cube X Y DX DY                 in the 3D view, drag the cube standing on grid cell X Y by DX DY pixels
//   press NAME                     press the button whose onClick holds the handler NAME (a
//                                  world's or a level's button: its number)
//   slide NAME VALUE               move the slider NAME to VALUE
//   type NAME TEXT                 type TEXT (the rest of the line) into the input field NAME
//   wait SECONDS                   let the game run
//   state                          print the scene, world-level, moves, stars, the board and the
//                                  texts shown
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 0.02f;

    private static Vector3 pointer;

    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"));
        Play(Console.In);
        return 0;
    }

    /// <summary>
    /// Runs each command the input holds, one a line; empty lines and lines starting with # are skipped.
    /// </summary>
    public static void Play(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Console.WriteLine("> " + line);
                Run(line);
            }
        }
    }

    /// <summary>
    /// Starts the game as Unity starts its first scene: the intro menu, which holds the persistent scripts.
    /// </summary>
    public static void Start(string saveFolder)
    {
        EngineHost.Reset();
        // a new launch: no one signed in, nothing sent yet
        GooglePlayGames.PlayGamesPlatform.Reset();
        GoogleAnalyticsV4.hits.Clear();
        UnityEngine.Analytics.Analytics.sent.Clear();
        EngineHost.SetPaths(Path.Combine(RepoRoot(), "src", "Assets"), saveFolder);
        EngineHost.SetScreen(1080, 1920);
        Prefabs.Make();
        Scenes.Listen();
        Report.Listen();
        SceneManager.LoadScene(Scenes.INTRO_MENU);
        Frames(2);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "down":
            case "drag":
                pointer = CellOnScreen(int.Parse(words[1]), int.Parse(words[2]));
                Touch(true);
                break;
            case "up":
                Touch(false);
                break;
            case "tap":
                pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Touch(true);
                Touch(false);
                break;
            case "swipe":
                Swipe(Number(words[1]));
                break;
            case "cube":
                Cube(int.Parse(words[1]), int.Parse(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "press":
                Press(words[1]);
                break;
            case "slide":
                Slide(words[1], Number(words[2]));
                break;
            case "type":
                // the text is the rest of the line, spaces and all
                Type(words[1], words.Length > 2 ? line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2].Trim() : "");
                break;
            case "wait":
                Wait(Number(words[1]));
                break;
            case "state":
                Report.State();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step(FrameTime);
            Clips.RunDue();
        }
    }

    public static void Wait(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
    }

    // A touch held or let go at the pointer, then a few frames for the game to follow it.
    private static void Touch(bool held)
    {
        EngineHost.SetMouse(pointer, held);
        // the game moves a triangle over several frames; a drag waits for it
        Frames(held ? 31 : 3);
    }

    private static Vector3 CellOnScreen(int x, int y)
    {
        Vector3 world = GameGridUtils.ConvertGridCoordToWorld(x, y);
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        return new Vector3(screen.x, screen.y, -Camera.main.transform.position.z);
    }

    // The cube's middle as the 3D camera shows it, touched, dragged and let go.
    private static void Cube(int x, int y, float dx, float dy)
    {
        Vector3 cube = CubeUtils.Convert2DCoordTo3D(new Vector2(x, y), 0, GameplayController.GPC.GameWidth);
        pointer = CameraUtils.Get3DCamera().WorldToScreenPoint(cube);
        Touch(true);
        pointer += new Vector3(dx, dy, 0);
        Touch(true);
        Touch(false);
    }

    // Unity's event system hands a drag over the panels to their PanelMovementTrigger.
    private static void Swipe(float dx)
    {
        PanelMovementTrigger panels = UnityEngine.Object.FindObjectOfType<PanelMovementTrigger>();
        if (panels == null)
        {
            // elsewhere (the world map) the scene follows the touch itself
            pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            for (int i = 0; i <= 5; i++)
            {
                EngineHost.SetMouse(pointer + new Vector3(dx * i / 5f, 0, 0), true);
                Frames(1);
            }
            Touch(false);
            Frames(30);
            return;
        }
        UnityEngine.EventSystems.PointerEventData drag = new UnityEngine.EventSystems.PointerEventData();
        drag.delta = new Vector2(dx / 5f, 0);
        panels.OnBeginDrag(drag);
        for (int i = 0; i < 5; i++)
        {
            panels.OnDrag(drag);
            Frames(1);
        }
        panels.OnEndDrag(drag);
        Frames(30);
    }

    private static void Press(string handler)
    {
        Button button = Find<Button>(handler);
        // a button switched off (a locked level) takes no click
        if (button == null || !button.enabled)
        {
            Console.WriteLine("no button holds " + handler + " here");
            return;
        }
        // nor does one that isn't interactable, as Unity's event system has it
        if (!button.interactable)
        {
            Console.WriteLine("the button " + handler + " isn't interactable");
            return;
        }
        // Unity's event system logs what a click's handler throws and goes on
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        Frames(2);
    }

    private static void Slide(string name, float value)
    {
        Slider slider = Find<Slider>(name);
        if (slider == null)
        {
            Console.WriteLine("no slider " + name + " here");
            return;
        }
        Scenes.Slide(slider, value);
        Frames(2);
    }

    // A player's typing sets the field's text, which the Text it holds shows.
    private static void Type(string name, string text)
    {
        InputField field = Find<InputField>(name);
        if (field == null)
        {
            Console.WriteLine("no input field " + name + " here");
            return;
        }
        field.text = text;
        Text shown = field.GetComponentInChildren<Text>();
        if (shown != null)
        {
            shown.text = text;
        }
        Frames(2);
    }

    // The component on the object of that name, or null where there is neither.
    private static T Find<T>(string name) where T : Component
    {
        GameObject found = GameObject.Find(name);
        return found == null ? null : found.GetComponent<T>();
    }

    // The folder above the one that holds src/Assets, found from where the program runs.
    public static string RepoRoot()
    {
        string folder = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(folder, "src", "Assets")))
        {
            folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
        }
        return folder;
    }
}
