using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using UnityEngine;

/// <summary>
/// The story panels of the StoryAndSelection scene. PanelMovementTrigger asks for the next or the
/// previous panel, and the camera pans to its waypoint; going forward from the last waypoint ends
/// the story, and going forward from the level selection of a complete world starts its closing story.
/// </summary>
public class StoryAndSelectionScript : MonoBehaviour
{
    public Camera cam;
    public List<GameObject> waypoints;
    public AnimationCurve cameraDefaultSwipeCurve;
    public float timeDefaultSwipePan;

    void Start()
    {
        // The scene opens on its first panel
        GameState.GS.waypointNumber = 0;
    }

    public void MovePanel(bool forward)
    {
        if (forward)
        {
            if (GameState.GS.currentGameState == GameState.GameStates.levelSelection && IsWorldComplete())
            {
                // The level selection of a world whose last level is complete goes on into its
                // closing story, from its first panel
                GameController.GC.StartPostStory();
                GameState.GS.waypointNumber = 0;
            }
            else if (GameState.GS.waypointNumber < waypoints.Count - 1)
            {
                GameState.GS.waypointNumber++;
            }
            else if (GameState.GS.currentGameState == GameState.GameStates.preStory)
            {
                GameController.GC.PreStoryComplete();
            }
            else if (GameState.GS.currentGameState == GameState.GameStates.postStory)
            {
                GameController.GC.ExitPostStory();
            }
        }
        else if (GameState.GS.waypointNumber > 0)
        {
            GameState.GS.waypointNumber--;
        }

        // Pan to the panel we are on now; one we stay on takes back the camera the drag moved
        Vector2 cameraPos = waypoints[GameState.GS.waypointNumber].transform.position;
        StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeDefaultSwipePan, cameraDefaultSwipeCurve));
    }

    // The tutorials (world 0) have a closing story of their own after their last level
    private bool IsWorldComplete()
    {
        int world = GameState.GS.WorldNumber;
        return world > 0 && StatsManager.StatMan.allSavedStats.levelStats[StatsManager.StatMan.GetWorldStatIndex(world)][Constants.NUM_LEVELS_PER_WORLD - 1].state == LevelStat.states.complete;
    }
}
