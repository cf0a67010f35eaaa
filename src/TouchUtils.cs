/*
 * Detects swipe gestures. Update samples the phase and position from InputWrapper every frame.
 * FixedUpdate reads those samples: a new touch records its world start point, moving or resting
 * touches update the end point, and an ended or cancelled touch raises SwipeDetected when the drag
 * is long enough. While the camera pans, detection pauses and InputWrapper input is disabled
 * through the panning events.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;

public class TouchUtils : MonoBehaviour {

	bool touchStarted;
	public float minSwipePercent;
	public float swipeResetTime;

	public AnimationCurve swipeRestCurve;

	float minSwipeDist;
	private Vector2 startPos;
    private Vector2 endPos;
    private bool newTouchBegan;
    private TouchPhase currentPhase;
    private Vector3? inputPosition;
    private InputWrapper inputWr;
    private Vector3 initialCamPos;
    private Transform camTransform;
    private bool cameraPanning;

    public void OnEnable()
    {
        EventManager.OnCameraStartPanning += CameraStartPanning;
        EventManager.OnCameraDonePanning += CameraDonePanning;
    }

    public void OnDisable()
    {
        EventManager.OnCameraStartPanning -= CameraStartPanning;
        EventManager.OnCameraDonePanning -= CameraDonePanning;
    }

   

	/// <summary>
	/// compute min swipe distance to register as swipe up
	/// </summary>
	void Start () {

        inputWr = new InputWrapper();
		// Example: a 1080 px wide screen with minSwipePercent 0.1 gives 108.
		minSwipeDist = Screen.width * minSwipePercent;
		touchStarted = false;
	}

    /// <summary>
    /// Gets input phase and position
    /// </summary>
    private void Update()
    {
        TouchPhase latestPhase = inputWr.GetPhase();

        // Latches Began, because FixedUpdate may not run in the same frame and would otherwise
        // miss the start of the touch.
        if (latestPhase == TouchPhase.Began)
        {
            newTouchBegan = true;
        }
        currentPhase = latestPhase;
        inputPosition = inputWr.GetPosition(0);

        if (!inputPosition.HasValue)
        {
            currentPhase = TouchPhase.Canceled;
        }
    }

    /// <summary>
    /// On stationary or moving touch, check for long move
    /// On end, check for swipe
    /// </summary>
	void FixedUpdate () 
	{
        // While panning, the sampled touch state is left untouched until CameraDonePanning clears
        // the flag.
        if(cameraPanning)
        {
            return;
        }

        TouchPhase phase = currentPhase;

        // Either a Began still current or one latched in Update starts a new swipe, and the latch
        // is cleared here.
        if (phase == TouchPhase.Began || newTouchBegan)
        {
            newTouchBegan = false;

            Vector2 inputPos;
            if(inputPosition.HasValue)
            {
                inputPos = inputPosition.Value;
            }
            else { return; }

            // Start and end begin at the same world point, so a tap with no movement gives a
            // zero-length vector.
            startPos = Camera.main.ScreenToWorldPoint(inputPos);
            endPos = startPos;
            initialCamPos = Camera.main.transform.position;
            camTransform = Camera.main.transform;
        }

        if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
        {
            if (!newTouchBegan)
            {
                // Update cancels a frame with no position sampled, so one is here.
                Vector2 worldPos = Camera.main.ScreenToWorldPoint((Vector2)inputPosition.GetValueOrDefault());

                Vector2 newCamPos = new Vector2(0.0f, 0.0f);
                newCamPos.x = (worldPos.x - startPos.x);

                endPos = worldPos;
                // Only a touch that reached Moved or Stationary can produce a swipe on release.
                touchStarted = true;
            }
        }
        else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
        {
            if (touchStarted)
            {
                // Points from the end point back to the start, opposite the finger: a drag from
                // x=0 to x=5 gives (-5,0).
                Vector2 dir = new Vector2((startPos.x - endPos.x), (startPos.y - endPos.y));

                if (dir.magnitude > minSwipeDist)
                {

                    TouchEventArgs touchArgs = new TouchEventArgs(dir);
                    EventManager.RaiseEvent(EventManager.Events.SwipeDetected, touchArgs);
                }

                touchStarted = false;
            }
        }
	}
    #region eventhandlers

    /// <summary>
    /// Panning also switches InputWrapper off globally, and CameraDonePanning switches it back on.
    /// </summary>
    void CameraStartPanning()
    {
        cameraPanning = true;

        InputWrapper.DisableInput();
    }

    void CameraDonePanning()
    {
        cameraPanning = false;

        InputWrapper.EnableInput();
    }
    #endregion
}
