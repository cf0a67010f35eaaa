using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using UnityEngine;

/// <summary>
/// The story panels of the StoryAndSelection scene. PanelMovementTrigger asks for the next or the
/// previous panel, and the camera pans to its waypoint; going forward from the last waypoint ends
/// the story.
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
            if (GameState.GS.waypointNumber < waypoints.Count - 1)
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
}
