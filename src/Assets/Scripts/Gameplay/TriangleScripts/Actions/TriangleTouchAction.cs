/*
 * Records whether a touch on a triangle began or ended. isTouchEnd is always the inverse of
 * isTouchBegan, and undoing this action changes nothing.
 */
using Assets.Scripts.Tools;
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts.Actions
{
    public class TriangleTouchAction : TriangleActionBase
    {
        public bool isTouchEnd;
        public bool isTouchBegan;

        public TriangleTouchAction(GameObject triangle, bool isTouchBegan) : base(triangle)
        {
            this.isTouchBegan = isTouchBegan;
            this.isTouchEnd = !isTouchBegan;
        }

        public override void UndoAction()
        {
            
        }
    }
}
