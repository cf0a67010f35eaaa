/*
 * Defines the shared base for undoable triangle actions: each one keeps the triangle it changed
 * and must implement its own reversal.
 */
using Assets.Scripts.Gameplay.TriangleScripts;
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts.Actions
{
    public abstract class TriangleActionBase
    {
        public GameObject triangle;

        public TriangleActionBase(GameObject triangle)
        {
            this.triangle = triangle;
        }

        public abstract void UndoAction();
    }
}
