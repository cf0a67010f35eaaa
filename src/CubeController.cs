/*
 * Lets the player roll cubes across a grid by dragging them, using the 3D camera and physics
 * queries on the cube layer. A touch picks a cube by raycast and keeps it only if nothing sits on
 * top. A drag past deltaThreshold is turned into one of four horizontal directions, then checked
 * for blocking and support, then run as a 90° rotation about an edge pivot. Releasing the touch
 * drops the cube down to the first supported cell. cubeIsMoving and cubeIsDropping are set by the
 * coroutines and block input in Update until each animation finishes, so only one roll or drop
 * runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;

public class CubeController : MonoBehaviour
{
    private const string PIVOT_OBJECT_NAME = "CubePivot";

    /// <summary>
    /// Half the edge length of a cube. Neighbouring cells are 2 * halfCubeWidth apart, so a value
    /// of 1 gives 2-unit cells.
    /// </summary>
    public static float halfCubeWidth = 1.0f;

    private Camera camera3D;

    private InputWrapper inputWr;
    private Vector3? inputPosition;

    private GameObject activeCube;

    /// <summary>
    /// Set true while RotateCube runs and false when it ends. Update ignores input while it is
    /// true.
    /// </summary>
    private bool cubeIsMoving;
    private bool cubeIsDropping;

    /// <summary>
    /// Minimum on-screen distance, in pixels, between the touch and the cube's projected centre
    /// before a drag starts a roll.
    /// </summary>
    public float deltaThreshold;
    public float cubeMoveTime;
    
    void Start()
    {
        inputWr = new InputWrapper();
        camera3D = CameraUtils.Get3DCamera();
    }

    void Update()
    {
        // block input if cube is moving
        if (cubeIsMoving || cubeIsDropping || !InputWrapper.IsEnabled())
        {
            return;
        }

        // The default branch also catches Ended, Canceled and any other phase, so any of them
        // releases and drops the held cube.
        switch (inputWr.GetPhase())
        {
            case TouchPhase.Began:
                HandleTouchBegan();
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                HandleTouchMoved();
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
            default:
                HandleTouchEnded();
                break;

        }

    }

    private void HandleTouchBegan()
    {
        inputPosition = inputWr.GetPosition(0);
        if(inputPosition == null)
        {
            return;
        }
        
        Ray touch3DRay = camera3D.ScreenPointToRay((Vector3)inputPosition);
        activeCube = GetCube(touch3DRay);
        
        // A cube with another cube resting on it cannot be picked, so the drag has no target.
        if(activeCube != null && !IsCubeMoveable(activeCube))
        {
            activeCube = null;
        }
    }

    private void HandleTouchMoved()
    {
        if (activeCube == null)
        {
            return;
        }

        Vector3 touchPosition;

        Vector3? currentPosition = inputWr.GetPosition(0);
        touchPosition = (Vector3)currentPosition;

        // The drag is measured from the cube's current screen position, not from where the touch
        // began, so after each roll the next roll needs a fresh drag past the threshold.
        Vector3 cubePositionScreenSpace = camera3D.WorldToScreenPoint(activeCube.transform.position);

        // remove the z axis as we want a 2D movement
        Vector3 touchDelta = touchPosition - cubePositionScreenSpace;
        touchDelta.z = 0;

        // check if the touch was over the cube
        // or it hasnt moved enough to trigger movement
        if (activeCube == null || touchDelta.magnitude < deltaThreshold)
        {
            return;
        }

        // get the move axis based on the drag
        Vector3 moveDir = GetMoveDirection(touchDelta);

        // check the movement axis to see if there's any cubes in the way
        Vector3 activeCubePosition = activeCube.transform.position;
        
        // A roll is refused only when both the cell ahead and the cell behind are occupied. With
        // one side free, GetPivotPosition picks the edge to roll over.
        if (IsSpaceOccupied(activeCubePosition + (-moveDir * 2.0f * halfCubeWidth)) &&
            IsSpaceOccupied(activeCubePosition + (moveDir * 2.0f * halfCubeWidth)))
        {
            return;
        }

        // A floating cube may roll only if the cell diagonally below on one side or the other
        // holds a cube that can support it.
        if (IsFloating(activeCubePosition) &&
            !IsSpaceOccupied(activeCubePosition + (-moveDir - Vector3.up) * 2.0f * halfCubeWidth) &&
            !IsSpaceOccupied(activeCubePosition + (moveDir - Vector3.up) * 2.0f * halfCubeWidth))
        {
            return;
        }

        // Each direction is rolled about the horizontal axis at right angles to it. For example,
        // moveDir (1,0,0) rotates about -forward, which tips the cube toward +x.
        if (moveDir.x > 0)
        {
            StartCoroutine(RotateCube(activeCube, -Vector3.forward, 
                GetPivotPosition(moveDir, activeCube), 90, cubeMoveTime));
        }
        else if (moveDir.x < 0)
        {
            StartCoroutine(RotateCube(activeCube, Vector3.forward, 
                GetPivotPosition(moveDir, activeCube), 90, cubeMoveTime));
        }
        else if (moveDir.z > 0)
        {
            StartCoroutine(RotateCube(activeCube, Vector3.right, 
                GetPivotPosition(moveDir, activeCube), 90, cubeMoveTime));
        }
        else if (moveDir.z < 0)
        {
            StartCoroutine(RotateCube(activeCube, -Vector3.right, 
                GetPivotPosition(moveDir, activeCube), 90, cubeMoveTime));
        }
    }

    private void HandleTouchEnded()
    {
        if (activeCube != null)
        {
            StartCoroutine(DropCube(activeCube));
            activeCube = null;
        }
    }

    private GameObject GetCube(Ray touchRay)
    {
        // check collision for object with CUBE_LAYER layer
        RaycastHit hit;
        if(Physics.Raycast(touchRay, out hit, 100f,
            1 << LayerMask.NameToLayer(Constants.CUBE_LAYER))){
            return hit.transform.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Splits the screen-space drag into four sectors by its signed angle from screen-right, with
    /// angles measured positive upward. For example, a drag at 0° gives (-1,0,0), 90° gives
    /// (0,0,-1), -150° gives (1,0,0), and -90° falls through to (0,0,1).
    /// </summary>
    private Vector3 GetMoveDirection(Vector3 touchDelta)
    {
        // y is up for both vectors so use x and z
        float angle;
        if (touchDelta.y >= 0)
        {
            angle = Vector3.Angle(Vector3.right, touchDelta);
        }
        else
        {
            angle = -Vector3.Angle(Vector3.right, touchDelta);
        }

        if(angle > -45 && angle < 45)
        {
            return new Vector3(-1, 0, 0);
        }
        if(angle >= 45 && angle < 135)
        {
            return new Vector3(0, 0, -1);
        }
        if((angle >= 135 && angle < 180) ||
            (angle < -135 && angle > -180))
        {
            return new Vector3(1, 0, 0);
        }
        
        return new Vector3(0, 0, 1);
    }

    /// <summary>
    /// Finds the edge to rotate about. The pivot child sits at the cube's origin, so shifting it by
    /// halfCubeWidth along moveDirection reaches the face in the direction of travel;
    /// tempPivotPosition then lands in the neighbouring cell. If that cell is occupied, the pivot
    /// is raised to the top edge and the cube climbs onto its neighbour; otherwise it is lowered to
    /// the bottom edge. When the cube and its destination both float, the shifts go the opposite
    /// way, toward the cell behind.
    /// </summary>
    Vector3 GetPivotPosition(Vector3 moveDirection, GameObject cube)
    {
        Transform cubePivot = cube.transform.Find(PIVOT_OBJECT_NAME);
        Vector3 pivotPosition;
        Vector3 tempPivotPosition;

        if (IsFloating(cube.transform.position) &&
                IsFloating(cube.transform.position + (moveDirection * 2.0f) * halfCubeWidth))
        {
            pivotPosition = cubePivot.position - (moveDirection * halfCubeWidth);
            tempPivotPosition = pivotPosition - (moveDirection * halfCubeWidth);
        }
        else
        {
            pivotPosition = cubePivot.position + (moveDirection * halfCubeWidth);
            tempPivotPosition = pivotPosition + (moveDirection * halfCubeWidth);
        }

        if (IsSpaceOccupied(tempPivotPosition))
        {
            pivotPosition.y += halfCubeWidth;
        }
        else
        {
            pivotPosition.y -= halfCubeWidth;
        }

        return pivotPosition;
    }

    /// <summary>
    /// Lerp's t is clamped to 1, so the last frame reaches exactly aAngle. Each frame rotates only
    /// by the difference from the previous angle, so the total comes to aAngle no matter the frame
    /// times.
    /// </summary>
    private IEnumerator RotateCube(GameObject cube,
                               Vector3 aAxis,
                               Vector3 aPoint,
                               float aAngle,
                               float aDuration)
    {
        cubeIsMoving = true;
        float moveTimer = 0;
        float angleDelta = 0;
        
        while (moveTimer < aDuration)
        {
            moveTimer += Time.deltaTime;

            float nextAngle = Mathf.Lerp(0, aAngle, moveTimer / aDuration);
            float rotationDiff = nextAngle - angleDelta;
           
            cube.transform.RotateAround(aPoint, aAxis, rotationDiff);
            angleDelta = nextAngle;

            yield return null;
        }

        // reset position of pivot and cube
        SnapCubePosition(cube);
        // The pivot is a child of the cube and moves with it during the roll, so it is put back at
        // the cube's origin for the next GetPivotPosition.
        cube.transform.Find(PIVOT_OBJECT_NAME).localPosition = Vector3.zero;
        cubeIsMoving = false;
    }

    /* Check supporting cubes, if cube is not supported by another cube, drop it */
    private IEnumerator DropCube(GameObject cube)
    {
        cubeIsDropping = true;

        // First the landing cell is found by stepping down one cell at a time while unsupported.
        // Example with halfCubeWidth 1: starting at y 5 with empty cells at 3 and 1 gives a final
        // y of 1, because IsFloating returns false at ground level.
        var startPosition = cube.transform.position;
        var currentPosition = startPosition;
        var finalPosition = currentPosition;

        while (IsFloating(currentPosition))
        {
            currentPosition += Vector3.down * 2.0f * halfCubeWidth;
            finalPosition = currentPosition;
        }

        float currentLerpTme = 0f;

        // The loop exits once the cube is no longer above the target height. The squared
        // percentage eases in, starting slow and speeding up. A cube that is already supported
        // skips the loop and is only snapped.
        while (cube.transform.position.y > finalPosition.y)
        {
            currentLerpTme += Time.deltaTime;
            if (currentLerpTme > cubeMoveTime)
            {
                currentLerpTme = cubeMoveTime;
            }

            float perc = currentLerpTme / cubeMoveTime;

            // Quadratic easing
            perc = perc * perc;

            cube.transform.position = Vector3.Lerp(startPosition, finalPosition, perc);
            yield return null;
        }

        SnapCubePosition(cube);

        cubeIsDropping = false;
    }

    private void SnapCubePosition(GameObject cube)
    {
        cube.transform.position = new Vector3(
                (float)Math.Round(cube.transform.position.x),
                (float)Math.Round(cube.transform.position.y),
                (float)Math.Round(cube.transform.position.z));
    }

    /// <summary>
    /// Anything at or below y 1.02 counts as resting on the ground. Above that, a cube floats when
    /// the cell one cube-width below is empty.
    /// </summary>
    private bool IsFloating(Vector3 pos)
    {
        if (pos.y <= (1.0f + 0.02f))
        {
            return false;
        }

        Vector3 columnBelowPosition = pos + Vector3.down * halfCubeWidth * 2.0f;
        return !IsSpaceOccupied(columnBelowPosition);
    }

    private bool IsSpaceOccupied(Vector3 movePosition)
    {
        // A small 0.1-radius sphere on the cube layer tests whether any cube collider covers the
        // centre of the given cell.
        Collider[] colliders = Physics.OverlapSphere(movePosition, 0.1f,
             1 << LayerMask.NameToLayer(Constants.CUBE_LAYER));

        return colliders.Length > 0;
    }

    private bool IsCubeMoveable(GameObject gameObject)
    {
        Vector3 cubePosition = gameObject.transform.position;
        
        // there's a cube on top of this cube
        if (IsSpaceOccupied(cubePosition + Vector3.up * 2.0f * halfCubeWidth))
        {
            return false;
        }
        
        return true;
    }
}
