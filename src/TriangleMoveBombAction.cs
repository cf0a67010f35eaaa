/*
 * Undoes one move of a move-bomb triangle. If that move had fixed the triangle, its normal tag,
 * layer, sprite and move indicator come back, and the script is then told to refund the move.
 */
using Assets.Scripts.Gameplay.TriangleScripts.Actions;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class TriangleMoveBombAction : TriangleActionBase {
    private Sprite _previousSprite;

    public TriangleMoveBombAction(GameObject triangle) : base(triangle)
    {
        // Captured when the action is recorded, before the move can swap the sprite, so the undo
        // can restore it.
        this._previousSprite = triangle.GetComponent<SpriteRenderer>().sprite;
    }

    public override void UndoAction()
    {
        var moveBomb = triangle.GetComponent<MoveBombTriangleScript>();

        // Zero remaining moves means SwitchToFixed ran on the move being undone, so that change is
        // reversed here.
        if(moveBomb.MovesRemaining == 0)
        {
            triangle.tag = Constants.TAG_NORMAL_TRIANGLE;
            triangle.layer = LayerMask.NameToLayer(Constants.TRIANGLE_LAYER);
            triangle.GetComponent<SpriteRenderer>().sprite = _previousSprite;
            moveBomb.SpriteIndicatorContainer.SetActive(true);
        }

        moveBomb.UndoMove();
    }
}
