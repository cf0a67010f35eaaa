using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts.Actions;
using UnityEngine;

public class TriangleWarpAction : TriangleActionBase
{
    private WarpTriangleScript _warpScript;

    public TriangleWarpAction(GameObject eventObject) : base(eventObject)
    {
        _warpScript = eventObject.GetComponent<WarpTriangleScript>();
    }

    public override void UndoAction()
    {
        // Warping backwards takes the triangle to its previous warp position and moves it in the graph,
        // without raising another warp end
        _warpScript.SetWarpDirection(-1);
        _warpScript.MoveToAlternatePosition();

        // The undo ends with a triangle move end, on which the triangle would warp forward again
        _warpScript.enabled = false;
        EventManager.OnTriangleMoveEnd += EventManager_OnTriangleMoveEnd;
    }

    void EventManager_OnTriangleMoveEnd(GameObject eventObject)
    {
        _warpScript.enabled = true;
        EventManager.OnTriangleMoveEnd -= EventManager_OnTriangleMoveEnd;
    }
}
