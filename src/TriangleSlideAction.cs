/*
 * Undoes a slide of a whole attached group by moving its topmost parent back to where it was when
 * the action was created. Graph entries are updated to match the move.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts.Actions;
using Assets.Scripts.Tools;
using UnityEngine;

public class TriangleSlideAction : TriangleActionBase
{
    private Vector2 previousPosition;

    public TriangleSlideAction(GameObject triangle)
        : base(triangle)
    {
        // The position is read at construction, so the action must be created before the slide
        // moves the parent.
        previousPosition = TriangleUtils.GetTopmostParent(triangle).position;
    }

    public override void UndoAction()
    {
        var adjacents = TriangleUtils.GetAllAttachedTriangles(triangle);
        int i;
        for (i = 0; i < adjacents.Count; i++)
        {
            // Every triangle is removed at its current position before the parent moves. If they
            // were removed afterwards, the old graph cells would be left filled.
            GameplayController.GPC.RemoveTriangleFromGraph(adjacents[i].transform.position);
        }

        var parent = TriangleUtils.GetTopmostParent(triangle);
        parent.position = previousPosition;

        for (int j = 0; j < adjacents.Count; j++)
        {
            // After the parent moves, the children have the restored world positions, and those
            // cells are added back.
            GameplayController.GPC.AddTriangleToGraph(adjacents[j].transform.position);
        }
    }
}
