// The example host's report: what a player would see, printed as the game goes (scenes, the stats
// loaded, each move, the win and its stars) and, on the state command, the board and the texts
// shown.
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Prints what a player would see to standard output, as lines the game's events trigger and, on
/// demand, a snapshot of the game. Listen hooks the event handlers onto Unity's log and the game's
/// EventManager; each handler reads the game's shared singletons (StatsManager.StatMan,
/// GameState.GS, GameplayState.GPS) at the moment the event fires. State is called separately and
/// adds what the events don't show: the board and its win cells, the save file as stored on disk,
/// and the visible texts.
/// </summary>
public static class Report
{
    public static void Listen()
    {
        // Each handler is removed before it is added, so calling Listen again, as each Start does,
        // leaves one subscription and no line is printed twice.
        Application.logMessageReceived -= Logged;
        Application.logMessageReceived += Logged;
        EventManager.OnStatsLoaded -= StatsLoaded;
        EventManager.OnStatsLoaded += StatsLoaded;
        EventManager.OnTriangleMoveEnd -= MoveEnd;
        EventManager.OnTriangleMoveEnd += MoveEnd;
        EventManager.OnInvalidMove -= InvalidMove;
        EventManager.OnInvalidMove += InvalidMove;
        EventManager.OnLevelWon -= LevelWon;
        EventManager.OnLevelWon += LevelWon;
        EventManager.OnShowWinScreen -= WinScreen;
        EventManager.OnShowWinScreen += WinScreen;
    }

    // An exception in a script is printed with where it happened.
    private static void Logged(string text, string stackTrace, LogType type)
    {
        // Only exceptions are printed, and only their stack trace; every other log type is
        // ignored.
        if (type == LogType.Exception)
        {
            Console.WriteLine(stackTrace);
        }
    }

    private static void StatsLoaded()
    {
        Stats stats = StatsManager.StatMan.allSavedStats;
        // Whether the save file exists at the moment stats load tells a returning player from a
        // new one.
        bool saved = File.Exists(Path.Combine(Application.persistentDataPath, "stats.dat"));
        // True only when no level in levelStats[0] is locked; an empty list also gives true.
        Console.WriteLine("stats " + (saved ? "loaded" : "made for a new player") + ": " + Farthest(stats)
            + ", tutorials open: " + stats.levelStats[0].TrueForAll(l => l.state != LevelStat.states.locked)
            + ", stars: " + StarsOfAllWorlds() + ", time played: " + stats.totalTimePlayed.ToString("0.0") + "s");
    }

    private static void MoveEnd(GameObject triangle)
    {
        Console.WriteLine("moves: " + StatsManager.StatMan.GetCurrentMoveCount() + ", board: " + Board());
    }

    private static void InvalidMove()
    {
        Console.WriteLine("move refused: the screen shakes");
    }

    private static void LevelWon()
    {
        Console.WriteLine("level won: " + GameState.GS.WorldNumber + "-" + GameState.GS.LevelNumber + " in " + StatsManager.StatMan.GetCurrentMoveCount() + " moves");
    }

    private static void WinScreen()
    {
        Console.WriteLine("stars: " + StatsManager.StatMan.GetNumberOfStarsForCurrentLevel());
    }

    public static void State()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + ", state: " + GameState.GS.currentGameState
            + ", level: " + GameState.GS.WorldNumber + "-" + GameState.GS.LevelNumber);
        // Without both the graph and the triangles' parent there is nothing to list, so outside
        // such a scene no board line is printed.
        if (GameplayState.GPS.Graph != null && GameObject.Find(Constants.GAMEPLAY_TRIANGLES_PARENT) != null)
        {
            Console.WriteLine(GameplayState.GPS.Level == null ? "no level loaded"
                : "moves: " + StatsManager.StatMan.GetCurrentMoveCount() + ", board: " + Board() + ", win: " + WinCells());
        }
        // The stats are read back from the file rather than from memory, so this shows what was
        // actually written; a read or parse failure prints its message instead of ending the
        // command.
        string saved = Path.Combine(Application.persistentDataPath, "stats.dat");
        if (File.Exists(saved))
        {
            try
            {
                Stats stats = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), File.ReadAllText(saved));
                Console.WriteLine("saved: " + Farthest(stats)
                    + ", tutorials complete: " + stats.levelStats[0].FindAll(l => l.state == LevelStat.states.complete).Count);
            }
            catch (Exception e)
            {
                Console.WriteLine("saved: can't be read (" + e.Message + ")");
            }
        }
        string texts = Texts();
        if (texts.Length > 0)
        {
            Console.WriteLine("texts: " + texts);
        }
    }

    // What each active Text shows, by its object's name (a control's "Text" by the control's);
    // empty ones left out.
    private static string Texts()
    {
        List<string> texts = new List<string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && text.text.Length > 0)
            {
                // A Text named "Text" takes its parent's name, so the intro transition image's
                // label prints as IntroTransitionImage=...
                Transform named = text.name == "Text" && text.transform.parent != null ? text.transform.parent : text.transform;
                texts.Add(named.name + "=" + text.text.Replace("\n", " ").Trim());
            }
        }
        // With no texts this is an empty string, and State then prints no texts line.
        return string.Join("; ", texts);
    }

    private static string Farthest(Stats stats)
    {
        return "farthest " + stats.farthestWorld + "-" + stats.farthestLevel + " (" + stats.farthestState + ")";
    }

    private static int StarsOfAllWorlds()
    {
        int stars = 0;
        // The bound is inclusive, so NUM_WORLDS + 1 worlds are summed, world 0 among them.
        for (int world = 0; world <= Constants.NUM_WORLDS; world++)
        {
            stars += StatsManager.StatMan.GetNumberOfStars(world);
        }
        return stars;
    }

    // Each triangle of the level by its type and grid cell.
    public static string Board()
    {
        List<string> cells = new List<string>();
        foreach (TriangleType triangle in UnityEngine.Object.FindObjectsOfType<TriangleType>())
        {
            Vector2 cell = GameGridUtils.ConvertWorldToGridCoord(triangle.transform.position);
            cells.Add(triangle.type + " " + cell.x + "," + cell.y);
        }
        // Sorting makes the line independent of the order FindObjectsOfType returns; it sorts as
        // strings, so "Normal 10,0" comes before "Normal 2,0".
        cells.Sort();
        return string.Join("; ", cells);
    }

    private static string WinCells()
    {
        List<string> cells = new List<string>();
        Level level = GameplayState.GPS.Level;
        for (int x = 0; x < level.gameWidth; x++)
        {
            for (int y = 0; y < level.gameHeight; y++)
            {
                // Only a value of exactly 1 counts; with x in the outer loop, cells list column by
                // column, e.g. 0,1; 0,2; 1,0.
                if (level.winConfiguration[x, y] == 1)
                {
                    cells.Add(x + "," + y);
                }
            }
        }
        return string.Join("; ", cells);
    }
}
