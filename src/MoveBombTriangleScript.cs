/*
 * Limits how many moves a move-bomb triangle can make. It listens for move-end events about its
 * own GameObject and counts moves down from TotalMoves, showing the remaining count by turning on
 * one indicator sprite. At zero it turns the triangle fixed. Moves made while attached to another
 * triangle are not counted. An undo sets a flag so that the next move-end event adds a move back
 * instead of taking one away. Stick-end events show or hide the indicator depending on the
 * triangle's parent and layer.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveBombTriangleScript : MonoBehaviour {

    public int TotalMoves;
    public GameObject SpriteIndicatorContainer;
    public List<GameObject> Sprites;

    /// <summary>
    /// Starts at TotalMoves in Start and goes up or down only in HangleTriangleMoveEnd.
    /// </summary>
    private int movesLeft;

    private bool isAttached;
    private bool isUndo;

    public int MovesRemaining
    {
        get { return movesLeft; }
    }

    void OnEnable()
    {
        EventManager.OnTriangleMoveEnd += HangleTriangleMoveEnd;
        EventManager.OnTriangleStickEnd += HnadleTriangleStickEnd;
    }

    void OnDisable()
    {
        EventManager.OnTriangleMoveEnd -= HangleTriangleMoveEnd;
        EventManager.OnTriangleStickEnd -= HnadleTriangleStickEnd;
    }

    void Start () {
        movesLeft = TotalMoves;
        UpdateSprites();
	}

    void HangleTriangleMoveEnd(GameObject eventObject)
    {
        if (eventObject != gameObject)
        {
            return;
        }

        // Move doesn't count if the triangle becomes attached
        if (gameObject.CompareTag(Constants.TAG_ATTACHED_TRIANGLE)){
            // While tagged attached, moves are ignored. The flag is then set so that the first
            // move-end after leaving the group is ignored as well.
            if (!isAttached)
            {
                isAttached = true;
            }
            return;
        }

        if (isAttached)
        {
            isAttached = false;
            return;
        }
        
        // The undo flag turns this move-end event into a refund and is used up by it.
        if (isUndo)
        {
            ++movesLeft;
            UpdateSprites();
            isUndo = false;
            return;
        }

        --movesLeft;

        // For example, with TotalMoves 3 the third counted move reaches zero and fixes the
        // triangle instead of updating the sprites.
        if (movesLeft == 0)
        {
            SwitchToFixed();
        }
        else
        {
            UpdateSprites();
        }
    }

    void HnadleTriangleStickEnd()
    {
        if (transform.parent.name.Equals(Constants.GAMEPLAY_TRIANGLES_PARENT) &&
                gameObject.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
        {
            SpriteIndicatorContainer.SetActive(true);
        }
        else if (gameObject.layer == LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER) ||
            transform.parent.CompareTag(Constants.TAG_STICKY_PARENT))
        { 
            SpriteIndicatorContainer.SetActive(false);
        }
    }
    
    public void UndoMove()
    {
        if (!isAttached)
        {
            isUndo = true;
        }
    }

    private void UpdateSprites()
    {
        // Sprites must hold at least four entries. Only the sprite at movesLeft - 1 is left on, so
        // 2 moves left shows Sprites[1].
        for(int i = 0; i < 4; ++i)
        {
            Sprites[i].SetActive(false);
        }

        if(movesLeft > 0)
        {
            Sprites[movesLeft - 1].SetActive(true);
        }
    }

    private void SwitchToFixed()
    {
        SpriteIndicatorContainer.SetActive(false);
        GetComponent<TriangleType>().SetTriangleToFixed();
    }
}
