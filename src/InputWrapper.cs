/*
 * Wraps Unity's legacy Input so touch and mouse can be read the same way: touch is used when
 * present, and the mouse stands in otherwise. The enabled flag is static, so it is shared by every
 * caller, and AnimationManager toggles it around camera switches. This class's own read methods do
 * not check the flag.
 */
using UnityEngine;

public class InputWrapper
{
    private Vector3 previousMousePos;
    private static bool inputEnabled = true;

    /// <summary>
    /// With no touch at that index, the mouse button of the same index is used, so index 1 reads
    /// the right mouse button.
    /// </summary>
    public Vector3? GetPosition(int touchIndex)
    {
        //check for input in editor
        if (Input.touchCount > touchIndex)
        {
            return Input.touches[touchIndex].position;
        }
        else if(Input.GetMouseButton(touchIndex))
        {
            return Input.mousePosition;
        }
      
        return null;
    }

    public bool HasInput()
    {
        return Input.GetMouseButton(0) || (Input.touchCount > 0) || Input.GetMouseButtonUp(0);
    }

    public static void EnableInput()
    {
        inputEnabled = true;
    }

    public static void DisableInput()
    {
        inputEnabled = false;
    }

    public static bool IsEnabled()
    {
        return inputEnabled;
    }



    //Return the current phase of the touch or mouse
    public TouchPhase GetPhase()
    {
        // Mouse buttons map to phases: the press frame is Began, the release frame is Ended, any
        // held frame is Moved even without motion, and no input is Canceled.
        if (Input.touchCount > 0)
        {
            return Input.touches[0].phase;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            return TouchPhase.Began;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            return TouchPhase.Ended;
        }
        else if (Input.GetMouseButton(0))
        {
            return TouchPhase.Moved;
        }
        return TouchPhase.Canceled;
    }

    public Vector2 GetDelta()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches[0].deltaPosition;
        }
        else if (Input.GetMouseButton(0))
        {
            // Mouse deltas are Input Manager axis values, not pixel deltas like touch.
            float x = Input.GetAxis("Mouse X");
            float y = Input.GetAxis("Mouse Y");
            return new Vector2(x, y);
        }
        return Vector2.zero;
    }
}
