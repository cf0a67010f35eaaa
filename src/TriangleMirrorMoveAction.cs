/*
 * Undoes a mirrored move, in which a triangle and its paired triangle moved together about their
 * own pivots. The undo prepares the triangle through the TriangleController, computes the rotation
 * angle that takes it back to its recorded start position, and moves both triangles with that
 * angle. Both start positions are then added back to the graph through the GameplayController. The
 * start positions are stored in world coordinates.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Gameplay.TriangleScripts.Actions;
using System;
using UnityEngine;

public class TriangleMirrorMoveAction : TriangleActionBase {
    private Vector2 _triangleStartPos;
    private GameObject _trianglePivot;

    private GameObject _otherTri;
    private GameObject _otherPivot;
    private Vector2 _otherStartPos;

    public TriangleMirrorMoveAction(
            GameObject triangle,
            Vector2 triangleStartPosWorld,
            GameObject trianglePivot,
            GameObject otherTriangle,
            Vector2 otherStartPosWorld,
            GameObject otherPivot) : base(triangle)
    {
        _triangleStartPos = triangleStartPosWorld;
        _trianglePivot = trianglePivot;
        _otherTri = otherTriangle;
        _otherPivot = otherPivot;
        _otherStartPos = otherStartPosWorld;

    }

    public override void UndoAction()
    {
       var triControl = UnityEngine.Object.FindObjectOfType<TriangleController>();
	   Graph graph = GameplayState.GPS.Graph;

       triControl.SetupMirrorTriangle(triangle, isUndoAction: true);

       // The angle is derived only from the first triangle's start and pivot, and the same angle
       // is passed to MoveMirrorTriangle for both triangles.
       var angle = triControl.GetRotationAngleForMove(triangle, _triangleStartPos, _trianglePivot);
       triControl.MoveMirrorTriangle(triangle, _trianglePivot, _otherTri, _otherPivot, angle, null);

       // Both start cells are added to the graph after the move is issued.
       GameplayController.GPC.AddTriangleToGraph(_triangleStartPos);
       GameplayController.GPC.AddTriangleToGraph(_otherStartPos);

    }
}
