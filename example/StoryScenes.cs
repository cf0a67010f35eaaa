// The example host's story and map scenes (see Scenes).
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Story panels a swipe apart, and the worlds on the map, a path of three waypoints apart.
    private const float PANEL_WIDTH = 1080f;
    private const float WORLD_DISTANCE = 1000f;
    private const float CREDITS_LENGTH = 5f;

    // Pre- and post-story panels, the intermission and the dialogue over them, and the level
    // selection grid: the scene shows what the game's state asks for.
    private static void StoryAndSelection()
    {
        Camera cam = MainCamera(false);
        StorySelectCamScript camShake = cam.gameObject.AddComponent<StorySelectCamScript>();
        camShake.camAnimator = cam.gameObject.AddComponent<Animator>();
        Clips.On(camShake.camAnimator, "cam_shake", 0.5f, camShake.ShakeCamDone);

        GameObject root = new GameObject("StoryAndSelection");
        root.SetActive(false);
        StoryAndSelectionScript story = root.AddComponent<StoryAndSelectionScript>();
        story.cam = cam;
        story.timeDefaultSwipePan = 0.3f;
        story.waypoints = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            story.waypoints.Add(Child(root, "Waypoint" + (i + 1), new Vector3(i * PANEL_WIDTH, 0, 0)));
        }
        Wire(story);
        Panels(root);
        // the post-story's clips and their events (no script starts them)
        Child(root, "PostDialogue", Vector3.zero).AddComponent<postDialogueScript>();

        DialogueController dialogue = Child(root, "Dialogue", Vector3.zero).AddComponent<DialogueController>();
        Wire(dialogue);
        Buttons(dialogue.gameObject, dialogue.nextDialogueButtonClick);

        GameObject intermissionPanel = Child(root, "Intermission", Vector3.zero);
        IntermissionScript intermission = intermissionPanel.AddComponent<IntermissionScript>();
        Buttons(intermissionPanel, intermission.IntermissionNoClicked, intermission.IntermissionNoClickedAgain, intermission.IntermissionYesClicked);
        intermission.noButton1 = intermissionPanel.transform.Find("IntermissionScript.IntermissionNoClicked").gameObject;
        intermission.noButton2 = intermissionPanel.transform.Find("IntermissionScript.IntermissionNoClickedAgain").gameObject;
        intermission.yesButton1 = intermissionPanel.transform.Find("IntermissionScript.IntermissionYesClicked").gameObject;
        // the yes shown after a no holds the same click
        Buttons(intermissionPanel, intermission.IntermissionYesClicked);
        intermission.yesButton2 = intermissionPanel.transform.GetChild(intermissionPanel.transform.childCount - 1).gameObject;
        intermission.noButton2.SetActive(false);
        Wire(intermission);
        intermission.reviewText2.SetActive(false);
        intermission.yesButton2.SetActive(false);
        intermission.confetti.SetActive(false);

        LevelSelection(root);
        root.SetActive(true);
    }

    // The level grid: LevelSelectionScriptOld lays out a copy of the level button per level.
    private static void LevelSelection(GameObject root)
    {
        GameObject grid = Child(root, "LevelSelection", Vector3.zero);
        grid.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1080);
        LevelSelectionScriptOld levels = grid.AddComponent<LevelSelectionScriptOld>();
        levels.buttonsPerRow = 4;
        levels.buttonDiameter = 200;
        levels.statsMngr = StatsManager.StatMan;
        levels.panel = Child(root, "LevelPanel", Vector3.zero);
        levels.panel.AddComponent<RectTransform>();
        levels.backgroundImages = new Image[Constants.NUM_WORLDS];
        for (int i = 0; i < levels.backgroundImages.Length; i++)
        {
            levels.backgroundImages[i] = Child(root, "Background" + (i + 1), Vector3.zero).AddComponent<Image>();
        }

        EngineHost.makingAssets = true;
        GameObject button = new GameObject("LevelButton");
        button.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        button.AddComponent<Image>();
        levels.levButton = button.AddComponent<Button>();
        Child(button, "Inside2", Vector3.zero).SetActive(false);
        Child(button, "Text", Vector3.zero).AddComponent<Text>();
        EngineHost.makingAssets = false;
        Wire(levels);
        Buttons(root, levels.moveUp, levels.moveDown, levels.backtoMainMenu);
    }

    // The world map: a button per world with its stars, the paths between them with their
    // waypoints, the characters, and the mask whose collapse leaves the map.
    private static void WorldSelection()
    {
        Camera cam = MainCamera(true);
        GameObject root = new GameObject("WorldSelection");
        root.SetActive(false);
        WorldSelectionScript map = root.AddComponent<WorldSelectionScript>();
        map.mainCamera = cam;
        map.timeBetweenWaypoint = 0.2f;
        map.slowPanTime = 1f;
        map.fastPanTime = 0.5f;
        map.swipeResetTime = 0.2f;
        map.initialPanDelay = 0.5f;
        map.minSwipePercent = 0.1f;
        map.thresholdAngle = 45f;

        map.buttonContainer = Child(root, "Buttons", Vector3.zero);
        map.buttonContainer.AddComponent<CanvasGroup>();
        map.buttons = new List<GameObject>();
        for (int world = 1; world <= Constants.NUM_WORLDS; world++)
        {
            map.buttons.Add(WorldButton(map, world));
        }
        map.paths = new List<GameObject>();
        List<Transform>[] waypoints = new List<Transform>[Constants.NUM_WORLDS - 1];
        for (int i = 0; i < waypoints.Length; i++)
        {
            GameObject path = Child(root, "Path" + (i + 1) + "To" + (i + 2), Vector3.zero);
            map.paths.Add(path);
            waypoints[i] = new List<Transform>();
            for (int step = 0; step <= 2; step++)
            {
                Vector3 at = new Vector3((i + step / 2f) * WORLD_DISTANCE, 0, 0);
                Child(path, "Stripe" + step, at);
                waypoints[i].Add(Child(root, "Waypoint" + (i + 1) + "_" + step, at).transform);
            }
        }
        map.worldOneToTwoWayPoints = waypoints[0];
        map.worldTwoToThreeWayPoints = waypoints[1];
        map.worldThreeToFourWayPoints = waypoints[2];
        map.worldFourToFiveWayPoints = waypoints[3];
        map.worldFiveToSixWayPoints = waypoints[4];
        map.worldSixToSevenWayPoints = waypoints[5];
        map.worldSevenToEightWayPoints = waypoints[6];
        map.worldEightToNineWayPoints = waypoints[7];
        Wire(map);
        // the mask's collapse ends in leaving the map; the game-complete clips end in the thud
        Clips.On(map.maskAnimator, "CollapseMask", 0.5f, map.maskAnimator.gameObject.AddComponent<StatelessAnimationTrigger>().ExitWorldSelection);
        Clips.On(map.WorldCompleteAnimator, "finalBeam", 0.5f, map.WorldCompleteAnimator.gameObject.AddComponent<StatelessAnimationTrigger>().ThudSound);
        Buttons(root, map.ExitToIntroMenu);
        root.SetActive(true);
    }

    // A world's button is named by its number; Unity's event trigger hands the press and the
    // release of the finger on it to the map, which follows that finger as a touch too.
    private static GameObject WorldButton(WorldSelectionScript map, int world)
    {
        GameObject button = Child(map.buttonContainer, world.ToString(), new Vector3((world - 1) * WORLD_DISTANCE, 0, 0));
        button.AddComponent<Image>();
        Button click = button.AddComponent<Button>();
        click.onClick.AddListener(delegate
        {
            Vector3 finger = Camera.main.WorldToScreenPoint(button.transform.position);
            EngineHost.SetMouse(finger, true);
            Host.Frames(3);
            map.HandleWorldSelectionClick(click);
            EngineHost.SetMouse(finger, false);
            map.HandleWorldSelectionUnclick(click);
        });
        Child(button, "Button", Vector3.zero).AddComponent<Image>();
        GameObject stars = Child(button, "StarContainer", Vector3.zero);
        Child(stars, "txt_numStars_shadow", Vector3.zero).AddComponent<Text>();
        Child(stars, "txt_numStars", Vector3.zero).AddComponent<Text>();
        return button;
    }

    // The credits roll as the scene opens; the clip's last event hands back to the game.
    private static void EndCredits()
    {
        MainCamera(false);
        GameObject root = new GameObject("EndCredits");
        root.AddComponent<Animator>();
        EndCredits credits = root.AddComponent<EndCredits>();
        MethodInfo exit = typeof(EndCredits).GetMethod("ExitCredits", BindingFlags.Instance | BindingFlags.NonPublic);
        Clips.After(CREDITS_LENGTH, (Action)Delegate.CreateDelegate(typeof(Action), credits, exit));
    }

    // Gameplay, with the solo pig level's own script and buttons.
    private static void GameplaySpecial()
    {
        Gameplay();
        GameObject root = new GameObject("SpecialPigLevel");
        root.SetActive(false);
        SpecialPigLevel pig = root.AddComponent<SpecialPigLevel>();
        pig.cam = Camera.main;
        Wire(pig);
        pig.treasure_img.SetActive(false);
        pig.beachBackground.SetActive(false);
        Buttons(root, pig.MenuButton, pig.UndoButton, pig.Button3D, pig.SlideButton, pig.RestartLevel);
        root.SetActive(true);
    }
}
