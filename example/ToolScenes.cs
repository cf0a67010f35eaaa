// The example host's stats, cheat and level editor scenes (see Scenes), and the sliders' On Value
// Changed.
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // What each slider's On Value Changed holds in its inspector.
    private static readonly Dictionary<Slider, Action<float>> valueChanged = new Dictionary<Slider, Action<float>>();

    /// <summary>
    /// Moves the slider as a drag does: its value, then what its On Value Changed holds.
    /// </summary>
    public static void Slide(Slider slider, float value)
    {
        slider.value = value;
        Action<float> handler;
        if (valueChanged.TryGetValue(slider, out handler))
        {
            handler(slider.value);
        }
    }

    private static void StatsPage()
    {
        MainCamera(false);
        GameObject root = new GameObject("StatsPage");
        root.SetActive(false);
        StatsPage page = root.AddComponent<StatsPage>();
        Wire(page);
        // the level times' graph: a node a level on its panel
        Statistics statistics = root.AddComponent<Statistics>();
        statistics.levelStatsPanel = Child(root, "LevelStatsPanel", Vector3.zero);
        statistics.levelStatsPanel.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 400);
        statistics.timeNode = Prefabs.Blank("TimeNode").AddComponent<Image>();
        Wire(statistics);
        Buttons(root, page.ExitButton, page.SubmitDemo);
        root.SetActive(true);
    }

    private static void CheaterPage()
    {
        MainCamera(false);
        GameObject root = new GameObject("CheaterPage");
        root.SetActive(false);
        CheaterPage page = root.AddComponent<CheaterPage>();
        page.worldInput = Field(root, "worldInput");
        page.levelInput = Field(root, "levelInput");
        page.postWorldDialogue = Field(root, "postWorldDialogue");
        page.preWorldStory = Field(root, "preWorldStory");
        Wire(page);
        Buttons(root, page.BeatAllLevels, page.UnBeatAllLevels, page.BeatSpecificLevels, page.PreWorldStory, page.PostStory);
        Buttons(root, page.StoryMode, Constants.NUM_WORLDS + 1);
        // the developers' way into the level editor
        Buttons(root, GameController.GC.StartLevelCreator);
        root.SetActive(true);
    }

    private static void LevelCreation()
    {
        MainCamera(true);
        new GameObject("Outlines");
        GameObject canvas = new GameObject("MainCanvas");
        GameObject root = new GameObject("LevelEditor");
        root.SetActive(false);
        LevelEditor editor = root.AddComponent<LevelEditor>();
        // the grid's prefabs: an outline that knows its grid cell, and a button showing the
        // triangle placed there
        editor.triangleOutline = Prefabs.Blank("TriangleOutline");
        editor.triangleOutline.AddComponent<GridPositionScript>();
        editor.activeButton = ImageButton(Prefabs.Blank("TriangleButton"));
        editor.triangleSelectorButton = ImageButton(Child(canvas, "TriangleSelectorButton", Vector3.zero));
        Child(editor.triangleSelectorButton.gameObject, "Text", Vector3.zero).AddComponent<Text>();
        Wire(editor);
        Buttons(canvas, editor.SaveLevel, editor.TestLevel, editor.OpenFileDialog, editor.SetWarpTriangle,
            editor.SaveWarpTrianglePosition, editor.FinishedCreatingWarpPoints);
        Buttons(canvas, editor.ChangeTriangleType, Enum.GetNames(typeof(Triangle.TRIANGLETYPES)).Length);
        root.SetActive(true);
    }

    // An input field; the Text it holds shows what is typed (what the cheat page reads).
    private static Text Field(GameObject root, string name)
    {
        GameObject field = Child(root, name, Vector3.zero);
        field.AddComponent<InputField>();
        return Child(field, "Text", Vector3.zero).AddComponent<Text>();
    }

    private static Button ImageButton(GameObject holder)
    {
        Button button = holder.AddComponent<Button>();
        button.image = holder.AddComponent<Image>();
        return button;
    }

    /// <summary>
    /// A button for each argument 0 to count - 1 that the handler takes from its onClick, named by
    /// both ("CheaterPage.StoryMode(3)").
    /// </summary>
    public static void Buttons(GameObject root, Action<int> handler, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int argument = i;
            Button(root, handler.Method.DeclaringType.Name + "." + handler.Method.Name + "(" + i + ")", delegate { handler(argument); });
        }
    }
}
