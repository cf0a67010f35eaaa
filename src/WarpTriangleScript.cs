using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using UnityEngine;

public class WarpTriangleScript : MonoBehaviour
{
    public List<Vector2> warpPositions; // contains all grid positions available to warp
    private Animator animator;
    private int currentPositionIndex = 0;
    private int warpDirection = 1;

    void OnEnable()
    {
        EventManager.OnTriangleMoveEnd += HangleTriangleMoveEnd;
    }

    void OnDisable()
    {
        EventManager.OnTriangleMoveEnd -= HangleTriangleMoveEnd;
    }

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void HangleTriangleMoveEnd(GameObject eventObject)
    {
        // ignore attached triangles that are using the warp triangle script
        if (gameObject.tag == Constants.TAG_ATTACHED_TRIANGLE) return;

        WarpToNextPosition();
    }

    // Play the warp animation triggering the warp on complete
    public void WarpToNextPosition()
    {
        int nextPositionIndex = ((currentPositionIndex + warpDirection) % warpPositions.Count + warpPositions.Count) % warpPositions.Count;

        Vector2 nextGridPosition = warpPositions[nextPositionIndex];
        if (GameplayState.GPS.Graph.IsGridPositionOccupied(nextGridPosition.x, nextGridPosition.y) == false)
        {
            animator.SetTrigger("warp");
            InputWrapper.DisableInput();
        }
    }

    public void AddWarpPosition(int x, int y)
    {
        warpPositions.Add(new Vector2(x, y));
    }

    public void SetWarpDirection(int direction)
    {
        if (direction != -1 && direction != 1)
        {
            throw new UnityException("Invalid direction passed to SetWarpDirection.  Valid values are 1 and -1.  Value passed: " + direction);
        }

        warpDirection = direction;
    }

    // Called from animation to move the triangle to the next warp position
    public void MoveToAlternatePosition()
    {
        Vector2 oldGridPosition = GameGridUtils.ConvertWorldToGridCoord(transform.position);

        int currentIndex = ((currentPositionIndex + warpDirection) % warpPositions.Count + warpPositions.Count) % warpPositions.Count;

        // increment or decrement for the next warp
        currentPositionIndex += warpDirection;

        Vector2 nextGridPosition = warpPositions[currentIndex];
        // Set new local position and rotation
        transform.position = GameGridUtils.ConvertGridCoordToWorld(nextGridPosition);
        Quaternion newRotation = GameGridUtils.GetRotationForGridCoord((int)nextGridPosition.x, (int)nextGridPosition.y);
        transform.rotation = newRotation;

        // get rid of item on grid
        GameplayState.GPS.Graph.RemoveTriangle((int)oldGridPosition.x, (int)oldGridPosition.y);
        // add item to grid
        GameplayState.GPS.Graph.AddTriangle((int)nextGridPosition.x, (int)nextGridPosition.y);

        // if it's a regular warp trigger a triangle warp end event, 
        // if it's merry go round handle triangle move end will be called from WarpCompleted()
        if (warpDirection == 1)
        {
            EventManager.RaiseEvent(EventManager.Events.TriangleWarpEnd, gameObject);
        }

        SetWarpDirection(1);
    }

    // Called as an animation event
    public void WarpCompleted()
    {
        GameplayController.GPC.HandleTriangleMoveEnd(null);

        InputWrapper.EnableInput();
    }
}
