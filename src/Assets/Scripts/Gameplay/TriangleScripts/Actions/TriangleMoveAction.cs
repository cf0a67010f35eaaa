/*
 * Records one triangle move so it can be undone. The undo puts the triangle back at its original
 * position through the TriangleController and keeps the gameplay Graph in step. A free triangle is
 * removed from the Graph at its new cell and added again at its original cell. An attached
 * triangle is prepared for undo first, and its group is put back into the Graph only once the
 * rotation-end event fires.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts.Actions
{
    public class TriangleMoveAction : TriangleActionBase
    {
        public Vector2 originalPosition;
        public Vector2 newPosition;
        public GameObject pivotObject;

        public TriangleMoveAction(GameObject triangle, Vector2 originalPosition, Vector2 newPosition, GameObject pivotObject)
            : base(triangle)
        {
            this.originalPosition = originalPosition;
            this.newPosition = newPosition;
            this.pivotObject = pivotObject;
        }

        public override void UndoAction()
        {
            var triControl = Object.FindObjectOfType<TriangleController>();
            Graph graph = GameplayState.GPS.Graph;

            // An attached triangle is not taken out of the Graph here; its cells are re-added
            // later in EventManager_OnRotateObjectEnd.
            bool isAnAttachedTriangle = triangle.tag == Constants.TAG_ATTACHED_TRIANGLE;
            if (isAnAttachedTriangle)
            {
                triControl.SetupAttachedTriangle(triangle, isUndoAction: true);
            }
            else
            {
                // The float coordinates are truncated by the int casts, so positions must already
                // sit on whole cell values.
                graph.RemoveTriangle((int)newPosition.x, (int)newPosition.y);
            }

            // No extra actions are added for the undo
            triControl.MoveTriangleToNextPosition(this.originalPosition, triangle, pivotObject, null, isUndo: true);

            if (!isAnAttachedTriangle)
            {
                graph.AddTriangle((int)originalPosition.x, (int)originalPosition.y);
            }
            else
            {
                // The attached group's final cells are known only after the rotation animation
                // ends, so the Graph update waits for that event.
                EventManager.OnRotateObjectEnd += EventManager_OnRotateObjectEnd;
            }
        }

        void EventManager_OnRotateObjectEnd()
        {
            var triControl = Object.FindObjectOfType<TriangleController>();
            triControl.AddAttachedTrianglesToGraph(triangle);

            // The handler removes itself, so it runs once per undo and later rotations do not add
            // the group again.
            EventManager.OnRotateObjectEnd -= EventManager_OnRotateObjectEnd;
        }
    }
}
